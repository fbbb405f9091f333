/*
 * Sends report requests and keeps an unread-report counter. The counter is lowered locally when
 * reports are acknowledged and set from the server's UnreadReports messages, and OnUnreadReports
 * reports its new value. Reports the server marks as new are acknowledged automatically.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public partial class GameApi
{
	public GetReports GetReports(string afterId, int limit)
	{
		return Client.Send(new GetReports(afterId, limit));
	}
	
	public GetForeignReport GetForeignReport(string token)
	{
		return Client.Send(new GetForeignReport(token));
	}
	
	public AcknowledgeReports AcknowledgeReports(string afterId)
	{
		
		// Optimistically update the count
		if(_UnreadReports != 0)
		{
			// Zeroed before the request is sent, so the display updates at once; a later
			// UnreadReports message overwrites it with the server's count.
			_UnreadReports = 0;
			if(OnUnreadReports != null)
			{
				OnUnreadReports(0);
			}
		}
		
		// Explicit acknowledgements pass true, while the automatic ones below pass false.
		return Client.Send(new AcknowledgeReports(afterId, true));
	}
	
	public void FakeAcknowledgeReports(int count)
	{
		// Clamps at zero: 3 unread minus 5 leaves 0. Listeners are notified even when the value
		// does not change.
		_UnreadReports = System.Math.Max(0, _UnreadReports - count);
		if(OnUnreadReports != null)
		{
			OnUnreadReports(_UnreadReports);
		}
	}
	
	public int UnreadReports {
		get {
			return _UnreadReports;
		}
	}
	
	public event ReportAddedHandler OnReportAdded;
	
	public event UnreadReportsHandler OnUnreadReports;
	
	private void StartFeatureReports()
	{
		ReportAdded.OnEvent += data => {
			if(OnReportAdded != null)
			{
				OnReportAdded(data.Data.Report, data.Data.IsNew);
			}
			
			// If the report is new to the player, auto-acknowledge it
			if(data.Data.IsNew)
			{
				Client.Send(new AcknowledgeReports(data.Data.Report.Id, false));
			}
		};
		
		CALTAVIA.Network.Messages.UnreadReports.OnEvent += data => {
			// Listeners hear only real changes in the count.
			if(_UnreadReports != data.Data.Count)
			{
				_UnreadReports = data.Data.Count;
				
				if(OnUnreadReports != null)
				{
					OnUnreadReports(_UnreadReports);
				}
			}
		};
		
		ForeignReport.OnEvent += data => {
			if(OnForeignReport != null)
			{
				// Foreign reports are always passed on with the flag set to true.
				OnForeignReport(data.Data.Report, true);
			}
		};
	}
}
