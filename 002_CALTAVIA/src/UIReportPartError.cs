/*
 * Shows why a report's action failed by appending its Unsuccessful code to "ui.report.error_". A
 * city spy attempt blocked by a shield uses a separate key.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartError : MonoBehaviour {
    public UILabel ErrorLabel;

    public void SetReport(PlayerReport report) {
        if (report.Subject == "spyCity" && report.Unsuccessful == "shield") {
            ErrorLabel.text = GarnetecLocalization.GetFormattedValue("ui.report.error_shield_spy");
        } else {
            ErrorLabel.text = GarnetecLocalization.GetFormattedValue("ui.report.error_" + report.Unsuccessful);
        }
    }
}
