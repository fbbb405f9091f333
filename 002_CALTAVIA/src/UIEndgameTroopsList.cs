/*
 * Rebuilds a table of troops idling on the currently selected world map tile, one
 * UIEndgameStationedTroops row per troop, and shows the sum of their unit counts.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEndgameTroopsList : MonoBehaviour
{

    public UITable Table;
    public GameObject EntryPrefab;

    public UILabel LabelSum;

    public void Initialize()
    {
        List<MapTroop> list = WorldMapTroops.GetAllIdlingTroopsOnCoord(UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY);
        
        // The table is cleared first, so repeated calls don't duplicate rows; an empty list gives
        // no rows and a sum of 0.
        Table.ClearContent();

        int sum = 0;
        foreach (var entry in list)
        {
            sum += entry.UnitCount;
            Table.AddChildPrefab<UIEndgameStationedTroops>(EntryPrefab).Initialize(entry);
        }

        LabelSum.text = GarnetecLocalization.GetFormattedValue("ui.endgame_stationed_sum", sum);
    }

}
