/*
 * One row for an incoming troop movement, showing more the higher GameApi's intelligence level is.
 * Initialize starts from "unknown" placeholders. "lend" troops show their name and unit count;
 * every other troop is gated by level. Update keeps the progress bar and countdown live only at
 * level 5 or above. The detail and map buttons act on the stored troop.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIIncomingMarchEntry : MonoBehaviour {

	public UILabel TitleLabel; // e.g. player name
	public UILabel SubTitleLabel; // e.g. still on the way (progress name)
	public UISprite Progressbar;
	public UILabel ProgressbarLabel; // e.g. ":39:31" or "-4" (intelligence level) or ?
	public GameObject DetailButton;
	public GameObject ShowOnMapButton;
	
	private IncomingTroops WatchedTroop;
	
	public void Initialize(IncomingTroops troop, bool IsMonitoringStation)
	{
		WatchedTroop = troop;
		
		TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.unknown_player");
		SubTitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.unknown_action");
		
		// their own alliance
		if(troop.Intention.ToLower() == "lend")
		{
			TitleLabel.text = troop.Name;
			SubTitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.intent_" + troop.Intention) + " - " +
					GarnetecLocalization.GetFormattedValue("ui.march_detail_unitcount", troop.UnitCount);
					
			// On the monitoring station, lend rows hide the detail button.
			if(IsMonitoringStation)
			{
			    DetailButton.SetActive(false);	
			}
		}
		// all the other alliances
		else {
			
			DisableLogging.Logger.Log("Initializing entry with intelligence level "+GameApi.Instance.GetIntelligenceLevel());
			// in any case: don't reveal the player name on low detail level
			if(GameApi.Instance.GetIntelligenceLevel() >= 3)
			{
				TitleLabel.text = troop.IsIntruder() ? GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name") : troop.Name;
			}
			
			// monitoring station can show much more
			if(GameApi.Instance.GetIntelligenceLevel() >= 2)
			{
			    SubTitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.intent_" + troop.Intention);
			}
			
			// but not enough to know everything
			if(GameApi.Instance.GetIntelligenceLevel() < 5)
			{
				Progressbar.enabled = false;
				ShowOnMapButton.SetActive(false);
				
				ProgressbarLabel.text = GarnetecLocalization.GetFormattedValue("ui.requires_intelligence_level");
			}
			
			if(GameApi.Instance.GetIntelligenceLevel() < 4
				|| troop.Intention.ToLower() == "trade")
			{
			    DetailButton.SetActive(false);	
			}
			
		}
		
		// only show exact coordinates on the monitoring station
		if(IsMonitoringStation)
		{
			// Coordinates go on a new line after the subtitle.
			SubTitleLabel.text += string.Format("\n(x:{0} y:{1})", GameApi.Instance.ToClampedWorldCoordsX(troop.X), GameApi.Instance.ToClampedWorldCoordsY(troop.Y));
		}
	}
	
	void Update()
	{
		if(GameApi.Instance.GetIntelligenceLevel() >= 5)
		{
			if(Progressbar != null)
			{
			    Progressbar.fillAmount = NumberFormatter.EndTimestampToProgress(WatchedTroop.Start, WatchedTroop.End);
			}
			
			if(ProgressbarLabel != null)
			{
				// The remaining time is divided by 1000 before formatting, so 90000 becomes 90.
				long timeleft = (WatchedTroop.End - GameApi.Instance.GetServerTime()) / 1000;
			    ProgressbarLabel.text = NumberFormatter.Duration((int)timeleft, false, false);
			}
		}
	}
	
	public void GetDetails()
	{
		DisableLogging.Logger.Log("Get details...");
		UIViewManager.Instance.WatchRequest(GameApi.Instance.GetIncomingTroopsDetails(WatchedTroop.Id), null);
	}
	
	public void ShowOnMap()
	{
		UIViewManager.Instance.JumpToMarch(WatchedTroop);
	}
}
