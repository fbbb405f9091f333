/*
 * Shows a single report by hiding every child of the table and switching on only the parts that
 * match the report's subject and contents, then asks the table to reposition. Title and spy
 * subjects use one part each. Any other subject shows only the error part when Unsuccessful is
 * set; otherwise it combines war, health, item, unit, resource, trade, package, hero, scout and
 * blackmail parts wherever their data is present. ShareReport posts a shareable copy of the report
 * to the alliance after confirmation.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIReportDetail : MonoBehaviour
{
    public UITable Table;
    public UIReportPartResources ResourcesDetail;
    public UIReportPartScout ScoutedDetail;
    public UIReportPartWarPve WarPveDetail;
    public UIReportPartScoutDetails ScoutReportDetail;
    public UIReportPartWarTroops WarTroopsDetail;
	public UIReportTradeDetail TradeTargetDetail;
	public UIReportHeroCapturedDetail HeroCapturedDetail;
	public UIReportPartItems ItemsReceivedDetail;
	public UIReportPartUnits UnitsReceivedDetail;
    public UIReportPartUnits UnitsKilledDetail;
    public UIReportPartUnits UnitsInjuredDetail;
	public UIReportPartPackage PackageReceivedDetail;
    public UIReportPartPveHealth ReportPartHealth;
    public UIReportPartError ReportErrorDetail;
    public UIReportPartBlackmailing ReportBlackmailingDetail;
    public UIButton ShareButton;
    public UIReportPartTitle ReportTitleDetail;
    public UIReportPartTitlesAvailable ReportTitlesAvailableDetail;

    PlayerReport Report;

    public void InitializeReport(PlayerReport report, bool foreign)
    {
        Report = report;

        ClearAllDependencies();
        DisableLogging.Logger.Log("Incoming Report! Subject: " + report.Subject);
        ShowDependenciesByKey(report.Subject);

        // Sharing is offered only for the player's own reports while in an alliance; foreign
        // reports always get a disabled button.
        if (!foreign && GameApi.Instance.IsInAlliance) {
            ShareButton.isEnabled = true;
        } else {
            ShareButton.isEnabled = false;
        }
    }

    public void ShareReport()
    {
        // After confirmation the report is posted as JSON with the target alliance, and the button
        // is disabled at once without waiting for the request to finish.
        UIViewManager.Instance.ShowModalConfirmation("ui.report_share_confirm_title", "ui.report_share_confirm", (ok) => {
            if (ok) {
                var promise = GameApi.Instance.PostReport(Report.Id, "alliance", SharableReportInformation.CreateFromReport(Report).ToJson());

                UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.share_report_submitted"));
                ShareButton.isEnabled = false;
            }
        }, true);
    }

    void ClearAllDependencies()
    {
        // Every table child is deactivated so that parts from a previously shown report do not
        // stay visible.
        Table.GetChildList().ForEach((t) => t.gameObject.SetActive(false));
    }

    bool ValidateWarReport(PlayerReport report)
    {
        // A war report needs an attacker report with a non-empty name.
        if (report.AttackerReport != null && !string.IsNullOrEmpty(report.AttackerReport.Name))
        {
            return true;
        }
        return false;
    }

    bool ValidateScoutReport(PlayerReport report)
    {
        // Scout data counts only at a level above 0.
        if (report.IntelligenceReport != null && report.IntelligenceReport.Level > 0)
        {
            return true;
        }
        return false;
    }

    void ShowDependenciesByKey(string key)
    {
        if (Report.Subject == "titlesAvailable") {
            ReportTitlesAvailableDetail.gameObject.SetActive(true);
            ReportTitlesAvailableDetail.SetReport(Report);
        } else if (Report.Subject == "titleReceived") {
            ReportTitleDetail.gameObject.SetActive(true);
            ReportTitleDetail.SetReport(Report);
        } else if (Report.Subject == "spiedCity" || Report.Subject == "spiedTroops") {
            if (ValidateScoutReport(Report))
            {
                ScoutedDetail.gameObject.SetActive(true);
                ScoutedDetail.SetReport(Report);
            }
        } else {
            // A non-empty Unsuccessful text shows only the error part and returns, which also
            // skips the reposition at the end.
            if (!string.IsNullOrEmpty(Report.Unsuccessful)) {
                ReportErrorDetail.gameObject.SetActive(true);
                ReportErrorDetail.SetReport(Report);
                return;
            }

            //We got a war report
            if (ValidateWarReport(Report)) {
                WarTroopsDetail.gameObject.SetActive(true);
                WarTroopsDetail.SetReport(Report);

                // The killed and injured unit parts receive the report here without being
                // activated by this method.
                UnitsKilledDetail.SetReport(Report);
                UnitsInjuredDetail.SetReport(Report);
            }

            // We got a health report
            if (Report.HealthRemaining >= 0) {
                ReportPartHealth.gameObject.SetActive(true);
                ReportPartHealth.SetReport(Report);
            }

            if (Report.ItemsReceived != null) {
                ItemsReceivedDetail.gameObject.SetActive(true);
                ItemsReceivedDetail.SetReport(Report);
            }

            if (Report.UnitsReceived != null &&
                Report.UnitsReceived.Count > 0) {
                UnitsReceivedDetail.gameObject.SetActive(true);
                UnitsReceivedDetail.SetReport(Report);
            }

            // Resources are listed only for non-package reports, and only when the gained and lost
            // lists together hold at least one entry; for example, 2 gained and 0 lost shows the
            // part.
            if (Report.ResourcesGained != null || Report.ResourcesLost != null) {
                if (!Report.IsPackage) {
                    int count = 0;
                    if (Report.ResourcesGained != null) {
                        count += Report.ResourcesGained.Count;
                    }
                    if (Report.ResourcesLost != null) {
                        count += Report.ResourcesLost.Count;
                    }

                    if (count > 0) {
                        ResourcesDetail.gameObject.SetActive(true);
                        ResourcesDetail.SetReport(Report);
                    }
                }
            }

            if (Report.TradeTarget != null) {
                TradeTargetDetail.gameObject.SetActive(true);
                TradeTargetDetail.SetReport(Report);
            }

            // Package reports show their gained resources in the package part instead.
            if (Report.ResourcesGained != null && Report.IsPackage) {
                PackageReceivedDetail.gameObject.SetActive(true);
                PackageReceivedDetail.SetReport(Report);
            }

            if (Report.HeroDetained != null || Report.HeroCaptured != null) {
                HeroCapturedDetail.gameObject.SetActive(true);
                HeroCapturedDetail.SetReport(Report);
            }

            if (ValidateScoutReport(Report))
            {
                ScoutReportDetail.gameObject.SetActive(true);
                ScoutReportDetail.SetReport(Report);
            }

            // The blackmail part needs both blackmail data and a subject starting with
            // blackmailing.
            if ( Report.Blackmailing != null && Report.Subject.StartsWith("blackmailing"))
            {
                ReportBlackmailingDetail.gameObject.SetActive(true);
                ReportBlackmailingDetail.SetReport(Report);
            }
        }

        // The table lays out the activated parts on its next update.
        Table.repositionNow = true;
    }
}
