/*
 * Wraps one blackmailing relation for display, exposing its Id, direction and acceptance state.
 * Its label shows the relation label, the tax percent and a localized accepted or not-accepted
 * suffix.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIBlackmailingDealEntry : MonoBehaviour {
    public BlackmailingRelation Relation;
    public UILabel Label;

    public string Id {get {return Relation.Id;}}
    public bool Incoming { get { return Relation.Kind == "in"; } }
    public bool Accepted { get { return Relation.Accepted; } }

    public void Init(BlackmailingRelation r) {
        Relation = r;
        Label.text = r.Label + " (" + r.Tax + "%) " + GarnetecLocalization.GetFormattedValue(!Accepted ? "ui.blkml.not_accepted" : "ui.blkml.accepted");
    }
}
