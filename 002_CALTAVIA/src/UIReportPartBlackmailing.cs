/*
 * Picks the detail text for a blackmailing report from its subject: accepted reply, rejected, or
 * cancelled. Every variant is formatted with the same leader name, name and tax values. Any other
 * subject leaves the label as it was.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartBlackmailing : MonoBehaviour {

    public UILabel Label;

    public void SetReport(CALTAVIA.Network.Objects.PlayerReport report) {
        if (report.Subject == "blackmailingReply") {
            Label.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingReply_accepted_detail", report.Blackmailing.LeaderName, report.Blackmailing.Name, report.Blackmailing.Tax);
        }
        else if(report.Subject == "blackmailingRejected") {
            Label.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingReply_rejected_detail", report.Blackmailing.LeaderName, report.Blackmailing.Name, report.Blackmailing.Tax);
        } else if (report.Subject == "blackmailingCancelled") {
            // The cancellation text depends on whether the demand had been accepted before it was
            // cancelled.
            if (report.Blackmailing.Accepted)
            {
                Label.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingCancelled_detail", report.Blackmailing.LeaderName, report.Blackmailing.Name, report.Blackmailing.Tax);
            } else
            {
                Label.text = GarnetecLocalization.GetFormattedValue("ui.report_blackmailingCancelled2_detail", report.Blackmailing.LeaderName, report.Blackmailing.Name, report.Blackmailing.Tax);
            }
        }
    }
}
