using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using System;
using System.Collections.Generic;

public partial class GameApi
{
	public event TitlePropertyChangedHandler OnAvailableTitlesChanged;

	/// <summary>
	/// Gets the titles period end time.
	/// </summary>
	/// <value>
	/// 0 if no titles status was received.
	/// </value>
	public long TitlesPeriodEndTime
	{
		get
		{
			return TitlesStatus != null ? TitlesStatus.End : 0L;
		}
	}

	public long TheDonId
	{
		get
		{
			return TitlesStatus != null ? TitlesStatus.TheDonId : 0L;
		}
	}


	/// <summary>
	/// Gets the player's assigned titles count.
	/// </summary>
	public int GetAssignedTitlesCount(long playerId)
	{
		List<string> titles;
		if (CurrentTitles != null && CurrentTitles.Assigned.TryGetValue(playerId, out titles))
		{
			return titles.Count;
		}

		return 0;			
	}

	/// <summary>
	/// Gets the player's assigned titles.
	/// </summary>
	public void GetAssignedTitles(long playerId, out string positiveTitle, out string negativeTitle)
	{
		positiveTitle = null;
		negativeTitle = null;

		// The TheDonId holder always gets only this positive title and no negative one; when no
		// titles status has been received, TheDonId is 0.
		if (TheDonId == playerId)   //The Don is a special case
		{
			positiveTitle = "tPos_theDon";
		}
		else
		{
			List<string> titles;
			if (CurrentTitles != null && CurrentTitles.Assigned.TryGetValue(playerId, out titles))
			{
				// Titles prefixed "tPos_" count as positive and all others as negative; if several
				// fall in one group, the last one wins.
				foreach (string t in titles)
				{
					if (t.StartsWith("tPos_"))
						positiveTitle = t;
					else
						negativeTitle = t;
				}
			}
		}
	}

	/// <summary>
	/// Get the full list of current assignable titles.
	/// </summary>
	public List<string> GetAvailableTitles()
	{
		// When no titles data exists, a new empty list is returned; otherwise the live list is
		// returned, so caller edits change the stored titles.
		return CurrentTitles == null ? new List<string>() : CurrentTitles.Available;
	}

	/// <summary>
	/// Determines whether this player is eligible for title assignment.
	/// </summary>
	/// <value>
	/// <c>true</c> if this player is eligible for title assignment; otherwise, <c>false</c>.
	/// </value>
	public bool IsEligibleForTitleAssignment
	{
		// Assignment is allowed only while the current titles period has not yet ended by server
		// time.
		get { return CurrentTitles != null && CurrentTitles.End > GetServerTime(); }
	}

	/// <summary>
	/// Sends a request to assign a title to a player.
	/// </summary>
	public AssignTitle AssignTitle(long playerId, string titleKey)
	{
		return Client.Send(new AssignTitle(playerId, titleKey));
	}

	/// <summary>
	/// Gets the limit of assignable titles.
	/// </summary>
	public int GetAssignableTitlesLimit()
	{
		return CurrentTitles == null ? 0 : CurrentTitles.NumAssignable;
	}

	/// <summary>
	/// Gets the number of assigned titles.
	/// </summary>
	public int GetAssignedTitlesCount()
	{
		return CurrentTitles == null ? 0 : CurrentTitles.NumAssigned;
	}

	/// <summary>
	/// Sends a request to get titles assigned to a player.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	public GetAssignedTitles GetAssignedTitles(long playerId)
	{
		return Client.Send(new GetAssignedTitles(playerId));
	}
}
