/*
 * Rebuilds the reward table from scratch, adding one reward entry for each received item key and
 * its amount.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartItems : MonoBehaviour {
    public GameObject RewardPrefab;
    public UITable Table;

    public void SetReport(PlayerReport report) {
        Table.ClearContent();
        foreach (var item in report.ItemsReceived) {
            Table.AddChildPrefab<UIRewardItem>(RewardPrefab).Initialize(item.Key, item.Value);
        }
    }
}
