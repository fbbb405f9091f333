/*
 * Shows a countdown widget while server effects are active, and hides it otherwise. It refreshes
 * on start and on every effects update from GameApi.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using UnityEngine;

public class UIServerEffects : MonoBehaviour
{
	#region Inspector Config

	public UIWidget Widget;

	public UICountDown LabelCountDown;

	#endregion

	#region Inspector Events
	void Start()
	{
		GameApi.Instance.OnCurrentServerEffectsUpdated += Instance_OnCurrentServerEffectsUpdated;

		// Refreshing here covers effects that were already active before this subscription.
		this.RefreshVisibility();
	}

	void Instance_OnCurrentServerEffectsUpdated(ICollection<ServerEffectsSchedule.EventData> added, ICollection<ServerEffectsSchedule.EventData> removed)
	{
		RefreshVisibility();
	}

	void OnDestroy()
	{
		GameApi.Instance.OnCurrentServerEffectsUpdated -= Instance_OnCurrentServerEffectsUpdated;
	}
	#endregion

	#region Private methods
	private void RefreshVisibility()
	{
		// The added and removed sets from the event are not used. Visibility comes from the
		// current effect list alone.
		if (GameApi.Instance.CurrentServerEffects.Length > 0)
			this.Show();
		else
			this.Hide();
	}

	private void Show()
	{
		// The countdown targets the latest end time among the effects. Example: ends 100 and 250
		// give 250.
		long latestEnd = 0;
		foreach (var effect in GameApi.Instance.CurrentServerEffects)
		{
			if (effect.End > latestEnd)
				latestEnd = effect.End;
		}
		this.LabelCountDown.SetTargetTime(latestEnd);
		this.Widget.enabled = true;
	}

	private void Hide()
	{
		this.Widget.enabled = false;
	}
	#endregion
}
