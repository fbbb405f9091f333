/*
 * Fills a report panel about a dropped shield with its title, localized reason, coordinates and
 * remaining shield value.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartShieldDropped : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel ReasonLabel;
	public UILabel RemainingLabel;

	public void SetReport(PlayerReport report)
	{
		if (report.ShieldDropped.HolidayShield)
			TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_shieldDropped_holiday");
		else
			TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_shieldDropped");

		string reason;
		// The reason is looked up under "march." plus the raw reason. Reasons without a key show
		// as an empty string instead of the key.
		if (GarnetecLocalization.HasKey("march." + report.ShieldDropped.Reason))
			reason = GarnetecLocalization.GetFormattedValue("march." + report.ShieldDropped.Reason);
		else
			reason = string.Empty;

		// The format receives the reason, then X and Y of the report.
		ReasonLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_reason", reason, report.ShieldDropped.X, report.ShieldDropped.Y);
		RemainingLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_detail_shield_remaining_was", report.ShieldDropped.Remaining);
	}
}
