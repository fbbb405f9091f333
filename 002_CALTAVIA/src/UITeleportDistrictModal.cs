using UnityEngine;

/// <summary>
/// Confirms moving the player's city to the chosen world map position.
/// </summary>
public class UITeleportDistrictModal : MonoBehaviour
{
	public UILabel BodyLabel;

	int TargetX;
	int TargetY;

	public void Initialize(int x, int y)
	{
		TargetX = x;
		TargetY = y;
		BodyLabel.text = GarnetecLocalization.GetFormattedValue("ui.teleport_district_body",
			GameApi.Instance.ToClampedWorldCoordsX(x), GameApi.Instance.ToClampedWorldCoordsY(y));
	}

	public void Teleport()
	{
		UIViewManager.Instance.WatchRequest(GameApi.Instance.TeleportTo(TargetX, TargetY));
		GetComponent<UIView>().Hide();
	}
}
