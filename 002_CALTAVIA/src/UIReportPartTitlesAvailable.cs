/*
 * Describes the available titles by formatting the report's position, available count and
 * assignable count into one localized line.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartTitlesAvailable : MonoBehaviour {

    public UILabel DetailLabel;

    public void SetReport(PlayerReport report) {
        DetailLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_titlesAvailable_description", report.TitlesAvailable.Position, report.TitlesAvailable.Available, report.TitlesAvailable.Assignable);
    }
}
