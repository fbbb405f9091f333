/*
 * Shows the titles assigned to one player in a positive slot and a negative slot, and lists the
 * available titles that fit an empty slot. Initialize must be called first, since PlayerId above 0
 * gates every refresh. GameApi title events, the AssignedTitles network event and OnViewShow all
 * lead to Populate or to filling the two slots. A title counts as positive when it starts with
 * "tPos_", and as negative otherwise. A repeating timer keeps the period countdown in the subtitle
 * current.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIAssignTitlesView : UIView
{
	public UILabel TitleLabel;
	public UILabel SubTitleLabel;
	public UILabel RemainingLabel;
	public UILabel ExcuseLabel;

	private string PlayerName;
	private long PlayerId;

	public UITitleListEntry TitlePositive;
	public UITitleListEntry TitleNegative;
	public List<UITitleListEntry> AvailableTitles;

	public UITable Table;
	public UIScrollView ScrollView;
	public GameObject EntryPrefab;

	void Start()
	{
		Table.onReposition += ScrollView.ResetPosition;
		GameApi.Instance.OnTitlesUpdated += GameApi_Instance_OnTitlesUpdated;
		// All three GameApi title events share one handler, which filters by the id it receives.
		GameApi.Instance.OnAvailableTitlesChanged += GameApi_Instance_OnTitlesUpdated;
		GameApi.Instance.OnAssignedTitlesChanged += GameApi_Instance_OnTitlesUpdated;
		AssignedTitles.OnEvent += FF_Network_Messages_AssignedTitles_OnEvent;
		InvokeRepeating("UpdateRemainingTime", 0.5f, 0.5f);
	}

	void OnDestroy()
	{
		GameApi.Instance.OnTitlesUpdated -= GameApi_Instance_OnTitlesUpdated;
		GameApi.Instance.OnAvailableTitlesChanged -= GameApi_Instance_OnTitlesUpdated;
		GameApi.Instance.OnAssignedTitlesChanged -= GameApi_Instance_OnTitlesUpdated;
		AssignedTitles.OnEvent -= FF_Network_Messages_AssignedTitles_OnEvent;
	}

	void OnViewShow()
	{
		GameApi_Instance_OnTitlesUpdated(0);
		UpdateRemainingTime();
	}

	void UpdateRemainingTime()
	{
		// The time left until TitlesPeriodEndTime is divided by 1000 and truncated to int for the
		// subtitle.
		SubTitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.titles_subtitle",
		                                                            (int)((GameApi.Instance.TitlesPeriodEndTime - GameApi.Instance.GetServerTime()) / 1000L));
	}

	void FF_Network_Messages_AssignedTitles_OnEvent(AssignedTitles data)
	{
		if(data.Data.PlayerId == PlayerId)
		{
			foreach(string title in data.Data.Titles)
			{
				if(title.StartsWith("tPos_"))
				{
					TitlePositive.Initialize(title, PlayerId, PlayerName, true);
				}
				else
				{
					TitleNegative.Initialize(title, PlayerId, PlayerName, true);
				}
			}
		}
	}

	void GameApi_Instance_OnTitlesUpdated(long id)
	{
		// Refreshes only while visible and after Initialize. It handles ids 0 and 1, or the shown
		// player's id, and ignores the rest.
		if(gameObject.activeInHierarchy && PlayerId > 0)
		{
			if(id == 0)
			{
				Populate();
			}
			else if(id == 1)
			{
				Populate();
			}
			else if(id == PlayerId)
			{
				Populate();
			}
		}
	}

	public void Initialize(string playerName, long playerId)
	{
		PlayerName = playerName;
		PlayerId = playerId;
		Populate();
		// If the local player cannot assign titles, the view only shows existing titles. The Don
		// gets a locally built "tPos_theDon" event. Anyone else is requested from the server, and
		// the result comes back through AssignedTitles.OnEvent.
		if(!GameApi.Instance.IsEligibleForTitleAssignment)
		{
			if(playerId == GameApi.Instance.TheDonId)
			{
				FF_Network_Messages_AssignedTitles_OnEvent(new AssignedTitles
				{
					Data = new AssignedTitles.EventData
					{
						PlayerId = playerId,
						Titles = new [] { "tPos_theDon" }
					}
				});
			}
			else
			{
				GameApi.Instance.GetAssignedTitles(playerId);
			}
		}
	}

	public void Populate()
	{
		GameApi a = GameApi.Instance;
		ScrollView.ResetPosition();

		RemainingLabel.text = GarnetecLocalization.GetFormattedValue("ui.titles_remaining",
		                                                             a.GetAssignableTitlesLimit() - a.GetAssignedTitlesCount());

		string t;
		string st;
		// t receives the positive title and st the negative one. Null means that slot is empty.
		a.GetAssignedTitles(PlayerId, out t, out st);

		if(t != null)
		{
			TitlePositive.Initialize(t, PlayerId, PlayerName, true);
		}
		else
		{
			TitlePositive.Initialize(true);
		}

		if(st != null)
		{
			TitleNegative.Initialize(st, PlayerId, PlayerName, true);
		}
		else
		{
			TitleNegative.Initialize(false);
		}

		bool hasP = false;
		bool hasN = false;
		List<string> titles = new List<string>();

		int count = 0;
		// This pass only records whether any positive or negative title is available. The count it
		// builds is reset below.
		foreach(string title in a.GetAvailableTitles())
		{
			if(title.StartsWith("tPos_"))
			{
				hasP = true;
			}
			else
			{
				hasN = true;
			}

			count++;
		}

		// The checks run in order and the first match wins. Only the branch with suitable titles
		// fills the list. Every other branch leaves it empty, so all entries are removed below.
		if(a.GetAssignableTitlesLimit() == 0)
		{
			ExcuseLabel.gameObject.SetActive(true);
			ExcuseLabel.text = GarnetecLocalization.GetFormattedValue("ui.titles_not_eligible");
		}
		else if(PlayerId == a.TheDonId)
		{
			ExcuseLabel.gameObject.SetActive(true);
			ExcuseLabel.text = GarnetecLocalization.GetFormattedValue("ui.titles_thedon");
		}
		else if(t != null && st != null)
		{
			ExcuseLabel.gameObject.SetActive(true);
			ExcuseLabel.text = GarnetecLocalization.GetFormattedValue("ui.titles_no_more_titles_assignable");
		}
		else if(a.GetAssignableTitlesLimit() == a.GetAssignedTitlesCount())
		{
			ExcuseLabel.gameObject.SetActive(true);
			ExcuseLabel.text = GarnetecLocalization.GetFormattedValue("ui.titles_no_titles_remaining");
		}
		else if((t == null && hasP) || (st == null && hasN))
		{
			ExcuseLabel.gameObject.SetActive(false);
			titles = a.GetAvailableTitles();
		}
		else
		{
			ExcuseLabel.gameObject.SetActive(true);
			ExcuseLabel.text = GarnetecLocalization.GetFormattedValue("ui.titles_no_suitable_titles");
		}

		count = 0;
		foreach(string title in titles)
		{
			bool p = title.StartsWith("tPos_");

			// Only titles whose slot is still empty are shown. For example, with a positive title
			// assigned, only the negative available titles are listed.
			if((p && t == null) || (!p && st == null))
			{
				if(AvailableTitles.Count < count + 1)
				{
					GameObject go = NGUITools.AddChild(Table.gameObject, EntryPrefab);
					// The index is padded to two digits. For example, count 0 gives "0001", then
					// "01", so the entry is named "1_01_available_title". Count 11 gives "00012",
					// then "12".
					string number = "000" + (count + 1);
					go.name = "1_" + number.Substring(number.Length - 2) + "_available_title";
					AvailableTitles.Add(go.GetComponent<UITitleListEntry>());
				}

				// Existing entries are reused by index, and new ones are created from EntryPrefab
				// only when the list is too short.
				AvailableTitles[count].Initialize(title, PlayerId, PlayerName, false);
				count++;
			}
		}

		// Entries beyond the number shown are destroyed, so AvailableTitles always matches the
		// visible rows.
		while(AvailableTitles.Count > count)
		{
			NGUITools.Destroy(AvailableTitles[count].gameObject);
			AvailableTitles.RemoveAt(count);
		}

		Table.repositionNow = true;
	}
}
