/*
 * Drives an event overview screen with player, alliance and server tabs plus a history tab.
 * Choosing a tab stores its class in CurrentType and asks GameApi for that class's overview. The
 * reply reaches OnEventOverview, which Start subscribes. That handler picks the event to show and
 * the most recent finished one, then passes both to PopulateEventDisplay. PopulateEventDisplay
 * fills labels, task rows, reward rows and progress bars, switching between a points layout and a
 * server-versus-server layout, and then queues a delayed relayout. CurrentEvent, CurrentEventData
 * and the stored ids persist between replies and back the highscore, reward-detail and jump
 * actions.
 */
using System.Collections;
using System.Collections.Generic;
using DisableLogging;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIEventOverview : MonoBehaviour
{
	/// <summary>
	/// Server record of the displayed event; the jump button check and JumpToServerCenter read its
	/// opponent id.
	/// </summary>
	private GameEventOverviewData CurrentEventData;

	/// <summary>
	/// Definition found by the displayed event's key; it supplies task points, reward levels,
	/// MaxTaskValue and the event class.
	/// </summary>
	private EventDefinition CurrentEvent;

	private EventDefinition LastEvent;

	private long CurrentEventId;

	private long LastEventId;

	private long FetchHighscoreId;

	/// <summary>
	/// Class of the selected tab; OnEventOverview ignores the contents of replies for any other
	/// class.
	/// </summary>
	public GameEventClassType CurrentType;

	public GameObject EventTab;

	public GameObject HistoryTab;

	public UIButton JumpServerButton;

	public UIView DetailView;

	public UITable DetailTable;

	public GameObject DetailHeaderPrefab;

	public GameObject DetailRewardPrefab;

	private UIEventTimeLabel TimeLabel;

	private UIScrollView ScrollView;

	public UILabel TimeLabelText;

	public UILabel EventStatusLabel;

	public UILabel EventTaskLabel;

	public UILabel EventTaskDescriptionLabel;

	public UILabel EventTaskExtraLabel;

	public UILabel EventCurrentPointsLabel;

	public UISprite ProgressBar;

	public UITable TasksTable;

	public GameObject TaskRowPrefab;

	public EnvelopContent TaskEnvelope;

	public UITable RewardsPointsTable;

	public GameObject RewardsPointsRowPrefab;

	public EnvelopContent RewardsPointsEnvelope;

	public UITable RewardsRanksTable;

	public GameObject RewardsRanksRowPrefab;

	public EnvelopContent RewardsRanksEnvelope;

	public UITabGroup TabGroup;

	public UITable DocumentTable;

	public UILabeledProgressBar Progressbar;

	public UISprite ServerEventProgressbar;

	public UILabel ServerEventProgressbarLeft;

	public UILabel ServerEventProgressbarRight;

	public UISprite LastServerEventProgressbar;

	public UILabel LastServerEventProgressbarLeft;

	public UILabel LastServerEventProgressbarRight;

	public UILabel ServerEventReward;

	public GameObject LastEventObject;

	/// <summary>
	/// Shown for a non-server event and hidden when there is no event; server events show
	/// ServerEventObjects instead.
	/// </summary>
	public GameObject[] CurrentEventObject;

	public GameObject NoEventObject;

	public GameObject[] ServerEventObjects;

	public GameObject[] DefaultEventObjects;

	public UILabel LastEventTaskLabel;

	public UILabel LastEventTaskDescriptionLabel;

	public UILabel LastEventCurrentPointsLabel;

	public UILabel LastEventRankLabel;

	public UILabel LastEventDescription;

	public UILabeledProgressBar ProgressbarLastEvent;

	private void Start()
	{
		// The search includes inactive children. External mode makes the label count down the
		// EventData that PopulateEventDisplay assigns, instead of the API's global current event.
		TimeLabel = GetComponentInChildren<UIEventTimeLabel>(true);
		if (TimeLabel != null)
		{
			TimeLabel.IsSetExternally = true;
		}
		ScrollView = DocumentTable.GetComponentInParent<UIScrollView>();
		if (ScrollView != null)
		{
			// Plain assignment replaces any earlier handler, so every relayout of the document
			// table snaps the scroll view back to its start.
			DocumentTable.onReposition = ScrollView.ResetPosition;
		}
		// Each inner table refits its envelope whenever it repositions.
		TasksTable.onReposition += TaskEnvelope.Execute;
		RewardsPointsTable.onReposition += RewardsPointsEnvelope.Execute;
		RewardsRanksTable.onReposition += RewardsRanksEnvelope.Execute;
		RewardsRanksTable.onReposition += RewardsPointsEnvelope.Execute;
		// The handler is subscribed before ShowPlayerEvents sends its first request, so that
		// request's reply reaches this component.
		GameApi.Instance.OnEventOverview += OnEventOverview;
		ShowPlayerEvents();
	}

	private void OnDestroy()
	{
		// Removes the handler added in Start so the API no longer calls into the destroyed
		// component.
		GameApi.Instance.OnEventOverview -= OnEventOverview;
	}

	public void ShowHistory()
	{
		// Index 3 is the history tab; the history panel is then told to show its content through
		// SendMessage.
		TabGroup.SelectTabIndex(3);
		EventTab.SetActive(false);
		HistoryTab.SetActive(true);
		HistoryTab.SendMessage("OnShowContent");
		HistoryTab.GetComponent<UIWidget>().alpha = 0.99f;
		HistoryTab.GetComponent<UIWidget>().alpha = 1f;
	}

	public void ShowEvent()
	{
		EventTab.SetActive(true);
		HistoryTab.SetActive(false);
		EventTab.GetComponent<UIWidget>().alpha = 0.99f;
		EventTab.GetComponent<UIWidget>().alpha = 1f;
	}

	/// <summary>
	/// Returns the first ranking threshold above rank, scanning in array order, so the result is
	/// the next threshold only when RankingRewards is ascending. When no threshold is higher, it
	/// returns 11, or 101 for server events; the caller treats that value as an exclusive end.
	/// </summary>
	private int GetNextPossibleRank(EventDefinition eventDefinition, int rank)
	{
		EventRewardLevel[] rankingRewards = eventDefinition.RankingRewards;
		foreach (EventRewardLevel eventRewardLevel in rankingRewards)
		{
			if (eventRewardLevel.Value > rank)
			{
				return eventRewardLevel.Value;
			}
		}
		return (eventDefinition.EventClass != GameEventClassType.server) ? 11 : 101;
	}

	/// <summary>
	/// Rebuilds the detail table with one rank header per ranking level, followed by that level's
	/// reward rows.
	/// </summary>
	public void ShowHighscoreRewardsDetail()
	{
		DetailTable.ClearContent();
		DetailView.Show(false);
		EventRewardLevel[] rankingRewards = CurrentEvent.RankingRewards;
		foreach (EventRewardLevel eventRewardLevel in rankingRewards)
		{
			int nextPossibleRank = GetNextPossibleRank(CurrentEvent, eventRewardLevel.Value);
			// Example for a player event with thresholds 1, 2 and 4: threshold 1 has next value 2
			// and shows exact rank 1; threshold 2 has next value 4 and shows the range 2 to 3;
			// threshold 4 has no higher threshold, gets 11, and shows the range 4 to 10.
			if (nextPossibleRank == eventRewardLevel.Value + 1)
			{
				DetailTable.AddChildPrefab<Transform>(DetailHeaderPrefab).GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.rank_exact", eventRewardLevel.Value);
			}
			else
			{
				DetailTable.AddChildPrefab<Transform>(DetailHeaderPrefab).GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.rank_range", eventRewardLevel.Value, nextPossibleRank - 1);
			}
			RewardData[] rewards = eventRewardLevel.Rewards;
			foreach (RewardData reward in rewards)
			{
				DetailTable.AddChildPrefab<UIEventRewardEntry>(DetailRewardPrefab).Initialize(reward);
			}
		}
	}

	/// <summary>
	/// On each show it re-requests the selected class, marks every child panel dirty, and claims
	/// pending event rewards.
	/// </summary>
	private void OnViewShow()
	{
		RequestEventTypeData(CurrentType);
		UIPanel[] componentsInChildren = GetComponentsInChildren<UIPanel>();
		foreach (UIPanel panel in componentsInChildren)
		{
			panel.SetDirty();
		}
		CheckAndClaimRewards();
	}

	private void CheckAndClaimRewards()
	{
		// All claimable events go in one call, and only when the list is not empty.
		if (GameApi.Instance.ClaimableEvents.Count > 0)
		{
			GameApi.Instance.ClaimEventRewards(GameApi.Instance.ClaimableEvents);
		}
	}

	private void RequestEventTypeData(GameEventClassType type)
	{
		CurrentType = type;
		// The view manager watches the request; the data arrives later through OnEventOverview.
		UIViewManager.Instance.WatchRequest(GameApi.Instance.GetEventOverview(type), null);
	}

	private void ShowHighscore(long eventId)
	{
		GameApi.Instance.GetEventHighscore(eventId);
	}

	public void ShowPlayerEvents()
	{
		ShowEvent();
		TabGroup.SelectTabIndex(0);
		RequestEventTypeData(GameEventClassType.player);
		// Server objects start hidden on every tab; PopulateEventDisplay shows them only when the
		// chosen event is a server event.
		ShowServerEventObjects(false);
	}

	public void ShowAllianceEvents()
	{
		ShowEvent();
		TabGroup.SelectTabIndex(1);
		RequestEventTypeData(GameEventClassType.alliance);
		ShowServerEventObjects(false);
		NGUITools.MarkParentAsChanged(EventTab);
	}

	public void ShowServerEvents()
	{
		ShowEvent();
		TabGroup.SelectTabIndex(2);
		RequestEventTypeData(GameEventClassType.server);
		ShowServerEventObjects(false);
		NGUITools.MarkParentAsChanged(EventTab);
	}

	private void ShowServerEventObjects(bool show)
	{
		// The two groups are always set to opposite visibility.
		GameObject[] defaultEventObjects = DefaultEventObjects;
		foreach (GameObject gameObject in defaultEventObjects)
		{
			gameObject.SetActive(!show);
		}
		defaultEventObjects = ServerEventObjects;
		foreach (GameObject gameObject2 in defaultEventObjects)
		{
			gameObject2.SetActive(show);
		}
	}

	public void ShowHighscoreCurrentEvent()
	{
		// Reads CurrentEvent.Key, so it depends on an event having been displayed; the class
		// passed is the selected tab's, not the event's own.
		UIViewManager.Instance.ShowEventHighscore(CurrentEventId, CurrentType, CurrentEvent.Key);
	}

	public void ShowHighscoreLastEvent()
	{
		UIViewManager.Instance.ShowEventHighscore(LastEventId, CurrentType, LastEvent.Key);
	}

	/// <summary>
	/// Chooses at most one event to display and one finished event from a reply. A reply for a
	/// class other than CurrentType leaves both null, which switches the screen to its no-event
	/// state.
	/// </summary>
	private void OnEventOverview(GameEventClassType eventClass, GameEventOverviewData[] data)
	{
		GameEventOverviewData currentEventData = null;
		GameEventOverviewData lastEventData = null;
		if (eventClass == CurrentType)
		{
			foreach (GameEventOverviewData candidate in data)
			{
				// A running event wins outright and ends the scan, even if an upcoming event was
				// picked earlier.
				if (candidate.IsRunning)
				{
					currentEventData = candidate;
					break;
				}
				// Otherwise the upcoming event with the earliest Start is kept. Example: future
				// starts at 500 and 300 give the one starting at 300.
				if (candidate.IsFutureEvent && (currentEventData == null || candidate.Start < currentEventData.Start))
				{
					if (eventClass == GameEventClassType.server)
					{
						long serverTime = GameApi.Instance.GetServerTime();
						// For server events, an upcoming event starting more than
						// GameApi.MS_12HOURS after the current server time is skipped.
						if (candidate.Start > serverTime + GameApi.MS_12HOURS)
						{
							continue;
						}
					}
					currentEventData = candidate;
				}
			}
			foreach (GameEventOverviewData candidate in data)
			{
				// The finished event is the expired one with the latest End; ends of 100 and 200
				// give the one ending at 200.
				if (candidate.IsExpired && (lastEventData == null || candidate.End > lastEventData.End))
				{
					lastEventData = candidate;
				}
			}
		}
		PopulateEventDisplay(currentEventData, lastEventData);
	}

	/// <summary>
	/// Fills the current-event section from eventData and the last-event section from
	/// lastEventData, each handled separately when null, then refreshes the jump button and
	/// schedules the layout pass.
	/// </summary>
	private void PopulateEventDisplay(GameEventOverviewData eventData, GameEventOverviewData lastEventData)
	{
		if (ScrollView == null)
		{
			// The scroll view is looked up again if Start did not find it, and is reset so new
			// content appears from the top.
			ScrollView = DocumentTable.GetComponentInParent<UIScrollView>();
		}
		if (ScrollView != null)
		{
			ScrollView.ResetPosition();
		}
		if (eventData != null)
		{
			DisableLogging.Logger.Log("eventData.EventKey:" + eventData.EventKey);
			CurrentEventData = eventData;
			CurrentEvent = GameMetaData.FindEvent(eventData.EventKey);
			Debug.Log("CurrentEvent IS NOW " + CurrentEvent.EventClass);
			CurrentEventId = eventData.Id;
			if (TimeLabel != null)
			{
				TimeLabel.EventData = eventData;
			}
			if (CurrentEvent.EventClass != GameEventClassType.server)
			{
				GameObject[] currentEventObject = CurrentEventObject;
				foreach (GameObject gameObject in currentEventObject)
				{
					gameObject.SetActive(true);
				}
				NoEventObject.SetActive(false);
			}
			else
			{
				// Server events swap the default objects for the server-only objects rather than
				// enabling CurrentEventObject.
				ShowServerEventObjects(true);
				NoEventObject.SetActive(false);
			}
			// A chosen event that is not running is the upcoming one chosen in OnEventOverview.
			if (eventData.IsRunning)
			{
				EventStatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.event_title_running");
				TimeLabelText.text = GarnetecLocalization.GetFormattedValue("ui.event_time_running");
			}
			else
			{
				EventStatusLabel.text = GarnetecLocalization.GetFormattedValue("ui.event_title_upcoming");
				TimeLabelText.text = GarnetecLocalization.GetFormattedValue("ui.event_time_upcoming");
			}
			EventCurrentPointsLabel.text = GarnetecLocalization.GetFormattedValue("ui.event_points", eventData.Points);
			EventTaskLabel.text = GarnetecLocalization.GetFormattedValue("events." + eventData.EventKey);
			if (CurrentEvent.EventClass != GameEventClassType.server)
			{
				EventTaskDescriptionLabel.text = GarnetecLocalization.GetFormattedValue("events." + eventData.EventKey + "_description");
			}
			else
			{
				// For server events the main description names this world and the opponent, and
				// the key's own description moves to the extra label.
				EventTaskDescriptionLabel.text = GarnetecLocalization.GetFormattedValue("events.server_vs", GameApi.Instance.WorldName, eventData.OpponentName);
				EventTaskExtraLabel.text = GarnetecLocalization.GetFormattedValue("events." + eventData.EventKey + "_description");
				ServerEventReward.text = GarnetecLocalization.GetFormattedValue("events." + eventData.EventKey + "_reward");
			}
			TasksTable.ClearContent();
			// Tasks are numbered from 1 in Actions order, giving keys such as events.<key>_task_1.
			// Each entry is the point value for its row.
			int number = 1;
			if (CurrentEvent.Actions != null)
			{
				int[] actions = CurrentEvent.Actions;
				foreach (int rewardPoints in actions)
				{
					TasksTable.AddChildPrefab<UIEventTaskEntry>(TaskRowPrefab).Initialize("events." + eventData.EventKey + "_task_" + number, rewardPoints, eventData.EventKey);
					number++;
				}
			}
			TasksTable.Reposition();
			TaskEnvelope.Execute();
			RewardsRanksTable.ClearContent();
			// The summary shows only the rewards of the first ranking level; with no levels the
			// table stays empty.
			if (CurrentEvent.RankingRewards.Length > 0)
			{
				RewardData[] rewards = CurrentEvent.RankingRewards[0].Rewards;
				foreach (RewardData reward in rewards)
				{
					RewardsRanksTable.AddChildPrefab<UIEventRewardEntry>(RewardsRanksRowPrefab).Initialize(reward);
				}
				RewardsRanksTable.Reposition();
			}
			RewardsRanksEnvelope.Execute();
			if (CurrentEvent.EventClass != GameEventClassType.server)
			{
				int maxTaskValue = CurrentEvent.MaxTaskValue;
				Progressbar.ClearAll();
				// Fill is points over MaxTaskValue. Example: 250 of 1000 gives 0.25, and a reward
				// level at 500 gets its marker at 0.5.
				Progressbar.SetFill((float)eventData.Points / (float)maxTaskValue);
				RewardsPointsTable.ClearContent();
				number = 1;
				EventRewardLevel[] pointsRewards = CurrentEvent.PointsRewards;
				foreach (EventRewardLevel eventRewardLevel in pointsRewards)
				{
					// A points-reward row is marked reached once the points are at least its
					// threshold.
					RewardsPointsTable.AddChildPrefab<UIPointRewardEntry>(RewardsPointsRowPrefab).Initialize(eventRewardLevel.Value, eventRewardLevel.Rewards, eventData.Points >= eventRewardLevel.Value);
					Progressbar.AddLabel((float)eventRewardLevel.Value / (float)maxTaskValue, GarnetecLocalization.GetFormattedValue("ui.events_progress_step_label", number) + "\n" + NumberFormatter.Currency(eventRewardLevel.Value));
					number++;
				}
				RewardsPointsTable.Reposition();
				RewardsPointsEnvelope.Execute();
			}
			else
			{
				// The bar shows this side's share of the combined points. Example: 300 against 100
				// gives 0.75. With no points on either side it sits at 0.5, which avoids dividing
				// by zero.
				if (eventData.Points + eventData.OpponentPoints > 0)
				{
					ServerEventProgressbar.fillAmount = (float)eventData.Points / ((float)eventData.Points + (float)eventData.OpponentPoints);
				}
				else
				{
					ServerEventProgressbar.fillAmount = 0.5f;
				}
				ServerEventProgressbarLeft.text = NumberFormatter.Number(eventData.Points);
				ServerEventProgressbarRight.text = NumberFormatter.Number(eventData.OpponentPoints);
			}
		}
		else
		{
			GameObject[] currentEventObject2 = CurrentEventObject;
			foreach (GameObject gameObject2 in currentEventObject2)
			{
				gameObject2.SetActive(false);
			}
			NoEventObject.SetActive(true);
		}
		if (CurrentEvent != null)
		{
			Debug.Log(CurrentEvent.EventClass);
		}
		if (lastEventData != null)
		{
			LastEvent = GameMetaData.FindEvent(lastEventData.EventKey);
			LastEventId = lastEventData.Id;
			LastEventObject.SetActive(true);
			LastEventTaskDescriptionLabel.text = GarnetecLocalization.GetFormattedValue("events." + lastEventData.EventKey + "_description");
			LastEventTaskLabel.text = GarnetecLocalization.GetFormattedValue("events." + lastEventData.EventKey);
			// Server results hide the points bar and show the parent of the two-sided bar; other
			// classes do the reverse.
			if (LastEvent.EventClass == GameEventClassType.server)
			{
				ProgressbarLastEvent.gameObject.SetActive(false);
				LastServerEventProgressbar.transform.parent.gameObject.SetActive(true);
				long totalPoints = lastEventData.Points + lastEventData.OpponentPoints;
				if (totalPoints > 0)
				{
					LastServerEventProgressbar.fillAmount = (float)lastEventData.Points / (float)totalPoints;
				}
				else
				{
					LastServerEventProgressbar.fillAmount = 0.5f;
				}
				LastServerEventProgressbarLeft.text = NumberFormatter.Number(lastEventData.Points);
				LastServerEventProgressbarRight.text = NumberFormatter.Number(lastEventData.OpponentPoints);
				// Server results show a rank from position 0 upward, while other classes show one
				// only from position 1.
				if (lastEventData.Position >= 0)
				{
					LastEventRankLabel.text = GarnetecLocalization.GetFormattedValue("ui.events_last_rank", lastEventData.Position);
				}
				else
				{
					LastEventRankLabel.text = string.Empty;
				}
				LastEventCurrentPointsLabel.text = GarnetecLocalization.GetFormattedValue("events.server_vs", GameApi.Instance.WorldName, lastEventData.OpponentName);
			}
			else
			{
				LastServerEventProgressbar.transform.parent.gameObject.SetActive(false);
				int maxTaskValue2 = LastEvent.MaxTaskValue;
				ProgressbarLastEvent.gameObject.SetActive(true);
				ProgressbarLastEvent.ClearAll();
				ProgressbarLastEvent.SetFill((float)lastEventData.Points / (float)maxTaskValue2);
				int step = 1;
				EventRewardLevel[] pointsRewards2 = LastEvent.PointsRewards;
				foreach (EventRewardLevel eventRewardLevel2 in pointsRewards2)
				{
					ProgressbarLastEvent.AddLabel((float)eventRewardLevel2.Value / (float)maxTaskValue2, GarnetecLocalization.GetFormattedValue("ui.events_progress_step_label", step) + "\n" + NumberFormatter.Currency(eventRewardLevel2.Value));
					step++;
				}
				LastEventCurrentPointsLabel.text = GarnetecLocalization.GetFormattedValue("ui.event_points", lastEventData.Points);
				if (lastEventData.Position >= 1)
				{
					LastEventRankLabel.text = GarnetecLocalization.GetFormattedValue("ui.events_last_rank", lastEventData.Position);
				}
				else
				{
					LastEventRankLabel.text = string.Empty;
				}
			}
		}
		else
		{
			DisableLogging.Logger.Log("Last event NOT found.");
			LastEventObject.SetActive(false);
		}
		// The jump button is enabled only for a displayed server event whose opponent world the
		// API reports as visible.
		JumpServerButton.isEnabled = CurrentEvent != null && CurrentEvent.EventClass == GameEventClassType.server && CurrentEventData != null && GameApi.Instance.IsWorldVisible(CurrentEventData.OpponentId);
		// The string form of StartCoroutine runs Layout by name.
		StartCoroutine("Layout");
	}

	[AddComponentMenu("Layout")]
	private IEnumerator Layout()
	{
		// Repositioning waits two frames after the content changes. Through the onReposition hook
		// from Start, it also resets the scroll view.
		yield return null;
		yield return null;
		DocumentTable.Reposition();
	}

	public void JumpToServerCenter()
	{
		int posX;
		int posY;
		// Fixed map coordinates are converted into the opponent world's coordinates, and the jump
		// happens only for a displayed server event when that conversion succeeds.
		if (CurrentEvent != null && CurrentEvent.EventClass == GameEventClassType.server && CurrentEventData != null && GameApi.Instance.ToRealWorldCoords(383, 191, out posX, out posY, CurrentEventData.OpponentId))
		{
			UIViewManager.Instance.JumpToCoordinates(posX, posY, false, true);
		}
	}
}
