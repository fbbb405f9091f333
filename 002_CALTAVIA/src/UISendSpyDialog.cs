/*
 * On show it captures the map handler's selected coordinates and name, so later selection changes
 * do not retarget the spy; SendSpy sends to the captured coordinates and closes at once.
 */
using UnityEngine;

/// <summary>
/// Confirms sending a spy to the selected world map tile.
/// </summary>
public class UISendSpyDialog : MonoBehaviour
{
	public UILabel BodyLabel;

	public bool ShieldLossOk;

	int TargetX;
	int TargetY;

	void OnViewShow()
	{
		TargetX = UIWorldMapHandler.CurrentX;
		TargetY = UIWorldMapHandler.CurrentY;

		string name = UIWorldMapHandler.CurrentInfo != null ? UIWorldMapHandler.CurrentInfo.GetName() : string.Empty;
		BodyLabel.text = GarnetecLocalization.GetFormattedValue("ui.send_spy_body", name,
			GameApi.Instance.ToClampedWorldCoordsX(TargetX), GameApi.Instance.ToClampedWorldCoordsY(TargetY));
	}

	public void SendSpy()
	{
		UIViewManager.Instance.WatchRequest(GameApi.Instance.DispatchSpy(ShieldLossOk, TargetX, TargetY)).OnFinished += delegate(bool success)
		{
			if (success)
			{
				UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.spy_sent"));
			}
		};
		// The dialog closes without waiting; the notification appears only on success.
		GetComponent<UIView>().Hide();
	}
}
