/*
 * Fills a table with world rows each time the view is shown. It clears the table and requests
 * world info, and the answer comes back through the OnWorldInfo event. If a transfer cooldown is
 * still running, it shows a modal and hides the view instead of listing worlds.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIWorldTransferView : MonoBehaviour 
{
	public UITable WorldsTable;
	public GameObject WorldPrefab;

	void Awake()
	{
		// The subscription lasts for the object's whole life, even while the view is hidden.
		// OnDestroy removes it.
		GameApi.Instance.OnWorldInfo += HandleOnWorldInfo;
	}

	void HandleOnWorldInfo (WorldStatus[] worlds, long cooldown)
	{
		WorldsTable.ClearContent();

		// The cooldown is an end time. Any value at or before the current server time lets the
		// list build.
		if(cooldown > GameApi.Instance.GetServerTime())
		{
			UIViewManager.Instance.ShowModal(GarnetecLocalization.GetFormattedValue("ui.world_transfer_cooldown_title"),
			                                 GarnetecLocalization.GetFormattedValue("ui.world_transfer_cooldown_body", new object[]{NumberFormatter.DurationByEndTime(cooldown)}),
			                                 false, null,
			                                 NGUIText.Alignment.Center);
			GetComponent<UIView>().Hide();
		}
		else
		{
			foreach(WorldStatus world in worlds)
			{
				DisableLogging.Logger.Log(string.Format("{0}, {1}, {2}", world.Name, world.Population, world.Id), Color.cyan);
				WorldsTable.AddChildPrefab<UIWorldTransferEntry>(WorldPrefab).Initialize(world);
			}
		}
	}

	void OnViewShow()
	{
		WorldsTable.ClearContent();
		UIViewManager.Instance.WatchRequest(GameApi.Instance.GetWorldInfo(), null);
	}

	void OnDestroy()
	{
		GameApi.Instance.OnWorldInfo -= HandleOnWorldInfo;
	}
}
