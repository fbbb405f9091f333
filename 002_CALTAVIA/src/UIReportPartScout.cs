/*
 * Fills the header of a scout or spied report. The title reads spiedTroops for that subject and
 * spiedCity for every other subject. The name line shows the intelligence report's name (or the
 * intruder label), its coordinates and the world.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;

/// <summary>
/// This is used in both scout reports and spied reports. Sequentially in a report too.
/// </summary>
public class UIReportPartScout : MonoBehaviour
{
	public UILabel SpiedByNameLabel;
	public UILabel TitleLabel;

	public void SetReport ( PlayerReport report )
	{
		// TitleLabel is optional; when it is unassigned, only the name line is written.
		if(TitleLabel != null)
		{
			if(report.Subject == PlayerReport.SubjectTypes.spiedTroops)
			{
				TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_spiedTroops");
			}
			else
			{
				TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_spiedCity");
			}
		}

		var intruder = report.IsIntruder(report.IntelligenceReport);
		var name = intruder ? GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name") : report.IntelligenceReport.Name;

		// A WorldId of zero or below falls back to GameApi's current world.
		int world = report.WorldId <= 0 ? GameApi.Instance.WorldId : report.WorldId;

		SpiedByNameLabel.text = string.Format("{0} (X: {1} Y: {2} S: {3})", name, report.IntelligenceReport.X, report.IntelligenceReport.Y, world);
	}
}
