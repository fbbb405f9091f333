/*
 * Answers game event schedule queries and sends reward claims. CurrentEvent and
 * ServerEventIsActive scan _EventSchedule against the current server time. An entry counts when it
 * has not ended and starts before now plus MS_12HOURS, so it is reported up to that window early.
 * ClaimEventRewards wraps one id or a list into an array.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using System.Collections.Generic;
using UnityEngine;

public partial class GameApi : MonoBehaviour
{
	#region Game events

	// Active event
	public GameEventStatus.EventDataEntry CurrentEvent
	{
		get
		{
			long nowMs = GetServerTime();
			
			// The first qualifying entry in schedule order wins, even if several overlap.
			foreach(GameEventStatus.EventDataEntry entry in _EventSchedule)
				if(entry.Start < (nowMs+MS_12HOURS) && entry.End > nowMs)
					return entry;
			
			return null;
		}
	}

	// Currently a server event active
	public bool ServerEventIsActive
	{
		get
		{
			long nowMs = GetServerTime();
			
			foreach(GameEventStatus.EventDataEntry entry in _EventSchedule)
				if(entry.EventClass == GameEventClassType.server && entry.Start < (nowMs + MS_12HOURS) && entry.End > nowMs)
					return true;
			
			return false;
		}
	}
	
	// Claimable events
	public List<long> ClaimableEvents
	{
		get;
		private set;
	}

	public ClaimEventRewards ClaimEventRewards(long eventId)
	{
		// Just do this straight away
		return Client.Send(new ClaimEventRewards(new long[]{eventId}));
	}

	public ClaimEventRewards ClaimEventRewards(List<long> eventIds)
	{
		// Just do this straight away
		return Client.Send(new ClaimEventRewards(eventIds.ToArray()));
	}
	#endregion
}
