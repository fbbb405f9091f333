/*
 * Renders a chat entry that shares a report and opens the report on click. InitializeShareData
 * builds the title from the report subject and fills in the sharer's name and the report time.
 * ClickShareEntry requests the report from GameApi by its access token, through
 * UIViewManager.WatchRequest.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public class UIShareReportMessageEntry : UIChatEntry {

    public UILabel LabelTitle;
    public UILabel LabelReportTime;
    public UILabel LabelSharedBy;

    private SharableReportInformation CurrentInfo;

    public void InitializeShareData(ChatMessage message) {
        CurrentInfo = message.SharedReportInfo;
        SenderTime = message.SenderTime;

        LabelSharedBy.text = GarnetecLocalization.GetFormattedValue("ui.shared_by_name", message.Sender.Label);

        // The two subjects that carry a named party put that name, or the generic intruder name,
        // into their title. Any other subject, or an empty name, uses ui.report_ plus the subject.
        if (CurrentInfo.Subject == "attacker" && !string.IsNullOrEmpty(CurrentInfo.AdditionalInfo)) {
            LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.report_share_attacker", 
                (CurrentInfo.IsIntruder) ? GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name") : CurrentInfo.AdditionalInfo
            );
        } else if (CurrentInfo.Subject == "attackee" && !string.IsNullOrEmpty(CurrentInfo.AdditionalInfo)) {
            LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.report_share_victim",
                (CurrentInfo.IsIntruder) ? GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name") : CurrentInfo.AdditionalInfo
            );
        } else {
            LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.report_" + CurrentInfo.Subject);
        }
        LabelReportTime.text = NumberFormatter.Date(CurrentInfo.Timestamp);
    }

    public void ClickShareEntry() {
        var request = UIViewManager.Instance.WatchRequest(GameApi.Instance.GetForeignReport(CurrentInfo.AccessToken), null);

        // Only a no_such_report failure shows a notification here.
        request.OnFinished += (success) => {
            if(!success && request.Error == "no_such_report") {
                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.no_such_report"));
            }
        };


    }
}
