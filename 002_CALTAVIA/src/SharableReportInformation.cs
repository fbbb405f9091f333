/*
 * Builds a JSON-ready summary of a player report: subject, creation time and, for the two known
 * subject values, the other party's name and intruder flag.
 */
using Newtonsoft.Json;


public class SharableReportInformation
{
    public string Subject;
    public string AccessToken;
    public string AdditionalInfo;
    public long Timestamp;
    public bool IsIntruder;

    public static SharableReportInformation CreateFromReport(CALTAVIA.Network.Objects.PlayerReport report)
    {
        SharableReportInformation result = new SharableReportInformation();
        result.Subject = report.Subject;
        result.Timestamp = report.Created;

        // For any other subject, AdditionalInfo stays null and IsIntruder stays false.
        if (report.Subject == "attacker" && report.DefenderReport != null)
        {
            result.AdditionalInfo = report.DefenderReport.Name;
            result.IsIntruder = report.IsIntruder(report.DefenderReport);
        }
        if (report.Subject == "attackee" && report.AttackerReport != null)
        {
            result.AdditionalInfo = report.AttackerReport.Name;
            result.IsIntruder = report.IsIntruder(report.AttackerReport);
        }

        return result;
    }

    public string ToJson()
    {
        // Json.NET writes every public field of this object.
        return JsonConvert.SerializeObject(this);
    }
}
