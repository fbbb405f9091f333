/*
 * Report list tab content. It loads on its first OnShowContent message: it subscribes to
 * report-added events, requests up to 30 reports, sorts rows newest first, and resets the parent
 * scroll view after each reposition. Each added report becomes a row built from EntryPrefab. When
 * the list is disabled, unread rows are marked read and the greatest report id among them is
 * acknowledged to the server.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using DisableLogging;

public class UITabReportList : MonoBehaviour
{
	public UITable Table;
	public GameObject EntryPrefab;
	public GameObject LoadingLabel;
	
	private bool Initialized;
	
    private void OnShowContent()
	{

        // Guards the subscription and request so they happen once, however often the tab is shown.
        if (!Initialized)
		{
			Logger.Log("Initialize reports...");
			
            GameApi.Instance.OnReportAdded += HandleOnReportAdded;
			
            // The loading label is hidden when the request finishes, whatever its success value.
            GameApi.Instance.GetReports(null, 30).watch().OnFinished += success =>
			{
				if (LoadingLabel != null)
				{
					LoadingLabel.SetActive(false);
				}
            };
			
			Table.onCustomSort = (Transform a, Transform b) => {
                // Returns 1 when a was created at or before b, else -1, so newer reports come
                // first. Example: a at 100, b at 200 gives 1, and a goes after b.
                return a.GetComponent<UIReportListEntry>().Report.Created <= b.GetComponent<UIReportListEntry>().Report.Created ? 1 : -1;
			};
			
			Table.onReposition += OnTableReposition;
			
			Initialized = true;
		}

		Logger.Log("Show reports...");

	}

	void OnTableReposition()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(Table.gameObject);
		// Called after every table reposition so the scroll view does not stay offset after rows
		// are added.
		sv.ResetPosition();
	}
	
	private void OnDisable()
	{
		Logger.Log("Reports OnDisable...");
		// Disabling happens when the tab content is deactivated, so leaving the list counts as
		// reading it.
		AckLastReport();
	}
	
	private void AckLastReport()
	{
		string lastReport = string.Empty;
		
		
		// Collect ids and reset unread status…
		foreach(UIReportListEntry entry in gameObject.GetComponentsInChildren<UIReportListEntry>(true))
		{
			if (entry.Report.Unread)
			{
                entry.Report.Unread = false;
                entry.UpdateIcon(false);

				// Keeps the greatest id by string comparison; lastReport stays empty unless an
				// unread entry is found.
				if (entry.Report.Id.CompareTo(lastReport) > 0)
				{
					lastReport = entry.Report.Id;
				}
			}
		}
		
		// Ack newest report...
		if (lastReport != string.Empty)
		{
			Logger.Log("Found new reports to ack!");
			// Only the single greatest id is sent, not every unread one.
			GameApi.Instance.AcknowledgeReports(lastReport);
		}
	}

	
	void OnDestroy()
	{
        GameApi.Instance.OnReportAdded -= HandleOnReportAdded;
	}

    void HandleOnReportAdded(PlayerReport report, bool isNew)
	{
        // The row is created under the table first, and its Report is assigned afterwards.
        UIReportListEntry entry = Table.AddChildPrefab<UIReportListEntry>(EntryPrefab);
        if (isNew)
        {
            report.Unread = false;
        }
        entry.Report = report;
	}
}
