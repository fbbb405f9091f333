/*
 * Keeps an event countdown label and icon current by polling every half second, after a random
 * start delay of 0.1 to 1 second. In external mode it shows the time left of the assigned
 * EventData. Otherwise it follows the API's current event and adds an upcoming note for future
 * events. While there is no event, it asks for event status at most once per RefreshMs of server
 * time. The icon reflects whether a server event is active.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIEventTimeLabel : MonoBehaviour
{
	public UISprite EventIcon;

	public UILabel Label;

	private long NextRefresh;

	/// <summary>
	/// 60000 milliseconds, so status is polled at most once a minute while there is no event.
	/// </summary>
	private long RefreshMs = 60000L;

	public GameEventBase EventData;

	public bool IsSetExternally;

	private void Start()
	{
		NextRefresh = GameApi.Instance.GetServerTime() + RefreshMs;
		InvokeRepeating("CheckForEvent", Random.Range(0.1f, 1f), 0.5f);
	}

	private void CheckForEvent()
	{
		GameApi instance = GameApi.Instance;
		if (IsSetExternally)
		{
			if (EventData != null)
			{
				Label.text = NumberFormatter.Duration(EventData.SecondsLeft, false, false);
			}
			else
			{
				Label.text = string.Empty;
			}
		}
		else
		{
			GameEventBase currentEvent = instance.CurrentEvent;
			if (currentEvent != null)
			{
				if (currentEvent.IsFutureEvent)
				{
					Label.text = GarnetecLocalization.GetFormattedValue("ui.event_time_upcoming") + "\n" + NumberFormatter.Duration(currentEvent.SecondsLeft, false, false);
				}
				else
				{
					Label.text = NumberFormatter.Duration(currentEvent.SecondsLeft, false, false);
				}
			}
			else
			{
				Label.text = string.Empty;
				long serverTime = instance.GetServerTime();
				// Moving NextRefresh forward before the call limits requests to one per interval,
				// even though this check runs every half second.
				if (serverTime > NextRefresh)
				{
					NextRefresh = serverTime + RefreshMs;
					instance.GetEventStatus();
				}
			}
		}
		if (EventIcon != null)
		{
			if (instance.ServerEventIsActive)
			{
				EventIcon.spriteName = "ui_events_global";
			}
			else
			{
				EventIcon.spriteName = "ui_events";
			}
		}
	}
}
