/*
 * Shows a resource package report: the package sprite by type and level, then a table of the
 * resources gained, or of those lost if none were gained.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartPackage : MonoBehaviour {
    public UILabel Label;
    public FFResourcePackageSprite PackageSprite;

    public GameObject RewardPrefab;
    public UITable Table;

    public void SetReport(PlayerReport report) {
        PackageSprite.ConfigurePackage(report.Resource.Type, report.Resource.Level);
        Table.ClearContent();

        if (report.ResourcesGained != null) {
            foreach (var item in report.ResourcesGained) {
                Table.AddChildPrefab<UIRewardItem>(RewardPrefab).Initialize(item.Key.ToString(), item.Value);
            }
        }
        else if (report.ResourcesLost != null) {
            foreach (var item in report.ResourcesLost) {
                // Lost amounts are negated for display, so a loss of 50 shows as -50; gains take
                // precedence if both are present.
                Table.AddChildPrefab<UIRewardItem>(RewardPrefab).Initialize(item.Key.ToString(), -item.Value);
            }
        }
    }
}
