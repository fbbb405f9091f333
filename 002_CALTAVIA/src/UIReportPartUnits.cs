/*
 * Fills one unit section of a report and resizes it to fit. Mode picks the title and the data:
 * killed or injured units from the defender or attacker side according to the subject, or received
 * units otherwise. Returns the number of entries added.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartUnits : MonoBehaviour {

    public enum ModeType {
        RECEIVED, KILLED, INJURED
    }

    public GameObject RewardPrefab;
    public UITable Table;
    public ModeType Mode;
    public UILabel TitleLabel;

    public int PrefabHeight = 126;

    public int SetReport(PlayerReport report) {

        Table.ClearContent();

        Dictionary<string, int> data = null;

        switch (Mode) {
            case ModeType.KILLED:
                TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_killed_title");
                // Subjects other than attackee and attacker leave data null, which gives an empty
                // table.
                if (report.Subject == "attackee") {
                    data = report.DefenderReport.Killed;
                } else if (report.Subject == "attacker") {
                    data = report.AttackerReport.Killed;
                }

                break;
            case ModeType.INJURED:
                TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_injured_title");
                if (report.Subject == "attackee") {
                    data = report.DefenderReport.Injured;
                } else if (report.Subject == "attacker") {
                    data = report.AttackerReport.Injured;
                }
                break;
            default:
                TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_units_title");
                data = report.UnitsReceived;
                break;
        }

        int itemCount = 0;

        if (data != null) {
            foreach (var item in data) {
                Table.AddChildPrefab<UIRewardUnit>(RewardPrefab).Initialize(item.Key, item.Value);
                itemCount += 1;
            }
        }

        // This only turns the section on; with no entries, its active state is left unchanged.
        if (itemCount > 0) {
            gameObject.SetActive(true);
        }

        int rows = Mathf.CeilToInt((float)itemCount / (float)Table.columns);

        float tableHeight = PrefabHeight + Table.padding.y * 2;

        // The height is 137 plus one row height per row. For example, 5 units in 3 columns make 2
        // rows; with PrefabHeight 126 and padding.y 4, each row is 134, giving 137 + 268 = 405.
        // With no entries the height is 137.
        GetComponent<UIWidget>().height = Mathf.CeilToInt(137 + (tableHeight * rows));

        Table.repositionNow = true;

        return itemCount;
    }
}
