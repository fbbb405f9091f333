using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using System.Collections.Generic;
using UnityEngine;

public partial class GameApi : MonoBehaviour
{
	#region Endgame goals
	// Current state
	public Dictionary<int, EndgameGoal> Endgame
	{
		get;
		private set;
	}

	// Live info for our alliance
	public EndgameGoalInfo[] EndgameInfo
	{
		get;
		private set;
	}

	public event EndgameHandler OnEndgameGoalUpdated;
	public event EndgameInfoHandler OnEndgameInfo;
	
	// Helper to see if an endgame goal is exclusively controlled by us
	public bool OccupiesEndgameGoal(string key, long allianceId)
	{
		if(allianceId > 0)
		{
			foreach(EndgameGoal goal in Endgame.Values)
				if(goal.Key == key && goal.Owner == allianceId && goal.State == EndgameGoal.EndgameStateType.OCCUPIED)
					return true;
		}
		
		return false;
	}

	// Helper
	public EndgameGoalInfo GetEndgameGoalInfo(string key)
	{
		if(EndgameInfo != null)
		{
			foreach(EndgameGoalInfo info in EndgameInfo)
				if(info.Goal.Key == key)
					return info;
		}
		
		return null;
	}

	// Helper
	public EndgameGoalInfo GetEndgameGoalInfo(int id)
	{
		if(EndgameInfo != null)
		{
			foreach(EndgameGoalInfo info in EndgameInfo)
				if(info.Goal.Id == id)
					return info;
		}
		
		return null;
	}
	
	void StartFeatureEndgame()
	{
		Endgame = new Dictionary<int, EndgameGoal>();
		EndgameInfo = new EndgameGoalInfo[0];

		// When we tap in, iterate over alliance endgame stuff
		EndgameGoalUpdated.OnEvent += delegate(EndgameGoalUpdated data) 
		{
			// If data is null, its a NACK; so just refresh on next alliance join
			if(data.Data == null)
			{
				// Marks the feature as initialised, so later goal updates and alliance joins
				// trigger a refresh even after a NACK.
				_EndgameInit = true;
				
				if(IsInAlliance)
					GetEndgameInfo();
				
				return;
			}
						
			long nowMs = GetServerTime();
			EndgameGoal prev = null;
			EndgameGoal goal = data.Data;

			// prev stays null the first time a goal id is seen, so listeners can tell a new goal
			// from a change.
			Endgame.TryGetValue(goal.Id, out prev);
			Endgame[goal.Id] = goal;
			
			if(OnEndgameGoalUpdated != null)
				OnEndgameGoalUpdated(goal, prev);
			if(OnApiPropertyChanged != null)
				OnApiPropertyChanged(ApiPropertyType.endgame);
			
			// Some goal changed, so recheck
			if(_EndgameInit && IsInAlliance)
				GetEndgameInfo();
			
			if(goal.CurrentState(nowMs) == EndgameGoal.EndgameStateType.LOCKED)
			{
				// Only need to repeat check when the first goal is locked out
				if(_CheckEndgameLocked == 0 || _CheckEndgameLocked > goal.Until)
				{
					_CheckEndgameLocked = goal.Until;
					
					// Example: Until 65000 and now 5000 gives an Invoke delay of 60 seconds.
					double time = _CheckEndgameLocked - nowMs;
					Invoke("CheckEndgame", (float)(time/1000d));
				}
			}
		};
		
		// New information came in
		CALTAVIA.Network.Messages.EndgameGoalStatus.OnEvent += delegate(CALTAVIA.Network.Messages.EndgameGoalStatus data) 
		{
			// The result has one entry per known goal. Statuses for unknown goal ids are dropped,
			// and a goal with no matching status gets a null status.
			EndgameGoalInfo[] array = new EndgameGoalInfo[Endgame.Count];
			int i = 0;

			foreach(EndgameGoal goal in Endgame.Values)
			{
				// Find the matching status
				CALTAVIA.Network.Objects.EndgameGoalStatus status = System.Array.Find<CALTAVIA.Network.Objects.EndgameGoalStatus>(data.Data, (delegate(CALTAVIA.Network.Objects.EndgameGoalStatus s) 
				{ 
					return s.Id == goal.Id; 
				}));

				array[i++] = new EndgameGoalInfo(goal, status, data.OccupationMs);
			}
			
			EndgameInfo = array;
			
			// Finally send event update
			if(OnEndgameInfo != null)
				OnEndgameInfo(array);
		};
		
		// When joining alliance, just Get stuf on change
		AllianceJoined.OnEvent += delegate(AllianceJoined data) 
		{
			if(_EndgameInit)
				GetEndgameInfo();
		};		

		AllianceLeft.OnEvent += delegate(AllianceLeft data) 
		{
			EndgameInfo = new EndgameGoalInfo[0];

			if(OnEndgameInfo != null)
				OnEndgameInfo(EndgameInfo);
		};

		OnReLogin += delegate()
		{
			// After relogin, info is only fetched again once a NACK or goal update sets
			// _EndgameInit.
			_EndgameInit = false;
			Endgame.Clear();
			EndgameInfo = new EndgameGoalInfo[0];
		};
	}
	
	void CheckEndgame()
	{
		long nowMs = GetServerTime();
		// The timer may fire before server time reaches the target, so it is rescheduled for the
		// time that remains.
		if(nowMs < _CheckEndgameLocked)
		{
			Invoke("CheckEndgame", (float)((_CheckEndgameLocked - nowMs)/1000d));
			return;
		}
		
		// Anything locked only happens at the end, so just update the next ones and reset the timer
		long smallestTime = 0;
		
		// See if anything needs recalculating
		foreach(EndgameGoal goal in Endgame.Values)
		{   
			if(goal.State == EndgameGoal.EndgameStateType.LOCKED)
			{
				// This one is due, so just force update it to any listeners
				if(goal.Until == _CheckEndgameLocked)
				{
					if(OnEndgameGoalUpdated != null)
						OnEndgameGoalUpdated(goal, goal);
					if(OnApiPropertyChanged != null)
						OnApiPropertyChanged(ApiPropertyType.endgame);
				}
				// Not done yet, so work out the closest value
				else if(goal.Until > _CheckEndgameLocked)
				{
					if(smallestTime == 0 || goal.Until < smallestTime)
						smallestTime = goal.Until;
				}
			}
		}
		
		// If no lock ends later, no new timer is started.
		if(smallestTime > 0)
		{
			_CheckEndgameLocked = smallestTime;
			
			Invoke("CheckEndgame", (float)((_CheckEndgameLocked - nowMs)/1000d));
		}
	}

	public EndgameGoal GetEndgameGoal(int idx)
	{
		EndgameGoal goal = null;
		Endgame.TryGetValue(idx, out goal);
		
		return goal;
	}

	public EndgameGoal GetEndgameGoal(string key)
	{
		foreach(EndgameGoal goal in Endgame.Values)
		{
			if(goal.Key == key)
				return goal;
		}

		return null;
	}
	
	public GetEndgameInfo GetEndgameInfo()
	{
		return Client.Send(new GetEndgameInfo());
	}

	public int PreselectedGoalId
	{
		get 
		{
			// -1 means no preselection. It falls back to the goal keyed "goal_1"; if several
			// match, the last one wins, and it stays -1 if none match.
			if(_PreselectedGoalId == -1)
			{
				// Something crazy is wrong, just try to find anything now
				foreach(KeyValuePair<int, EndgameGoal> entry in Endgame)
				{
					if(entry.Value.Key == "goal_1")
						_PreselectedGoalId = entry.Value.Id;
				}
			}

			return _PreselectedGoalId;
		}
	}
	#endregion
}
