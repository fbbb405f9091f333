/*
 * Fills an alliance detail panel in two passes. InitializeDetails disables the buttons, shows
 * whatever name, member count and power the caller already knows, and asks GameApi for the full
 * details. HandleOnAllianceDetails then fills every label and decides which buttons to enable once
 * a matching response arrives. CurrentRequestedAllianceId links the two passes, and CurrentDetails
 * stays null between request and answer, which ShowMemberlist uses to defer itself. For the
 * player's own alliance, extra handlers are attached so that relevant changes trigger a fresh
 * details request.
 */
using UnityEngine;
using System;
using DisableLogging;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using AllianceDetails = CALTAVIA.Network.Objects.AllianceDetails;

public class UIAllianceDetail : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel LeaderLabel;
	public UILabel MembersLabel;
	public UILabel InviteTypeLabel;
	public UILabel PowerLabel;
	public UILabel MotdLabel;
	public FFEmojiLabelAddon DescriptionLabel;
	public UILabel TagLabel;
	public UILabel EndgameLevelLabel;
	public FFMarqueePanel Marquee;
	public UIButton MembersButton;
	public UIButton JoinButton;
	public UIButton CreateBlackmailButton;
	public UIButton ShowBlackmailButton;

	public UIView MemberlistView;
	public UIView UIBlackmailedListView;
	public UIView CreateBlackmailView;

	public UIAllianceMemberlist Memberlist;
	public UIAllianceLoginBonus LoginBonusWidget;
	public UIDiplomacyDropdown DiplomacyDropdown;
	public UIAllianceBlackmailedList BlackmailedList;
	public UIDiplomacyIcon DiplomacyIcon;
	public UITabManager TabManager;

	/// <summary>
	/// Id of the alliance last passed to InitializeDetails; responses for any other id are ignored,
	/// and every refresh, join and blackmail action targets it.
	/// </summary>
	private long CurrentRequestedAllianceId;
	private AllianceDetails CurrentDetails;
	/// <summary>
	/// True while the shown alliance is the player's own; it decides whether the property and
	/// online-state handlers are attached, so OnDestroy and InitializeDetails detach them only when
	/// it is set.
	/// </summary>
	private bool OwnAllianceDetails = false;
	/// <summary>
	/// Set when ShowMemberlist is called before details have arrived, so the details handler can
	/// open the list afterwards.
	/// </summary>
	private bool ShowMemberListWhenReady = false;

	void Start()
	{
		GameApi.Instance.OnAllianceDetails += HandleOnAllianceDetails; 
		GameApi.Instance.OnDiplomacyUpdated += Instance_OnDiplomacyUpdated;
	}

	void OnDestroy()
	{
		if (OwnAllianceDetails)
		{
			GameApi.Instance.OnAlliancePropertyChange -= OnAlliancePropertyChange;
			GameApi.Instance.OnOnlineStateChanged -= OnMemberOnlineStatusChange;
		}

		GameApi.Instance.OnAllianceDetails -= HandleOnAllianceDetails;
		GameApi.Instance.OnDiplomacyUpdated -= Instance_OnDiplomacyUpdated;
	}

	/// <summary>
	/// Counts the members marked ACTIVE in the last received details, or 0 before any arrive; for
	/// example, 12 members with 7 active gives 7.
	/// </summary>
	public int RetentionActivityPoints
	{
		get
		{
			int points = 0;
			if (CurrentDetails != null)
			{
				foreach (AllianceMember member in CurrentDetails.Members)
				{
					if (member.Active == AllianceMember.RetentionActiveType.ACTIVE)
						points++;
				}
			}
			return points;
		}
	}
		
	private void HandleOnAllianceDetails(AllianceDetails details)
	{
		// Only responses for the currently requested alliance are applied; a late answer for an
		// earlier request is dropped.
		if (details.Id == CurrentRequestedAllianceId)
		{
			
			
			// A WorldId of 0 counts as the current world; joining and blackmailing are enabled
			// only for alliances in the current world.
			bool isCurrentWorld = details.WorldId == 0 || details.WorldId == GameApi.Instance.WorldId;

			// Main Info
			CurrentDetails = details;
			NameLabel.text = string.Format ("[{0}] {1}", details.Tag, details.Name);
			if (EndgameLevelLabel != null)
			{
				EndgameLevelLabel.text = "" + details.EndgameLevel ("goal_1");
			}
			// Falls back to the placeholder if no member has the LEADER role; with several
			// leaders, the last one in the list is shown.
			LeaderLabel.text = "No leader.";
			foreach (AllianceMember member in details.Members)
			{
				if (member.Role == AllianceRoleType.LEADER)
				{
					LeaderLabel.text = member.Name;
				}
			}

			// Login Rewards
			int retentionPoints = RetentionActivityPoints;
			int retentionGiftLevel;
			float retentionGiftProgress;
			// RetentionActivityPoints reads CurrentDetails, assigned just above, so it counts this
			// response's members; the call also returns the gift level and progress through its
			// out parameters.
			int retentionMax = GameApi.Instance.GetRetentionActivityGiftLevel(retentionPoints, out retentionGiftLevel, out retentionGiftProgress);

			MembersLabel.text = details.Members.Count + "/100"; // Alliance max member 100
			if (LoginBonusWidget != null)
			{
				LoginBonusWidget.Recalculate(retentionPoints, retentionGiftLevel, retentionMax, retentionGiftProgress, details.RetentionEnd, details.Members.Count);
			}

			// Sub Info
			InviteTypeLabel.text = GarnetecLocalization.GetFormattedValue (string.Format ("joinmode.{0}", details.JoinMode));
			PowerLabel.text = NumberFormatter.Number (details.Power);
			if (MotdLabel != null)
			{
				MotdLabel.text = details.Motd;
			}
			if (Marquee != null)
			{
				if (string.IsNullOrEmpty (details.Motd))
				{
					Marquee.Text = GarnetecLocalization.GetFormattedValue ("ui.alliance_no_motd");
				}
				else
				{
					Marquee.Text = details.Motd;
				}
			}
			if (DescriptionLabel != null)
			{
				DescriptionLabel.text = details.Description;
			}
			if (TagLabel != null)
			{
				TagLabel.text = string.Format ("[{0}]", details.Tag);
			}
			// Actions
			if (JoinButton != null)
			{
				// Joining needs the player to be in no alliance, the alliance to be in the current
				// world and its join mode to be OPEN; every other case leaves the button disabled.
				if (GameApi.Instance.IsInAlliance || !isCurrentWorld)
				{
					JoinButton.isEnabled = false;
				}
				else
				{
					if (details.JoinMode == JoinModeType.OPEN)
					{
						JoinButton.isEnabled = true;
					}
					else
					{
						JoinButton.isEnabled = false;
					}
				}
			}

			// A member list on this panel is filled directly, with activity indicators only for
			// alliances of five or more members; without one, a deferred ShowMemberlist request is
			// carried out now.
			if (Memberlist != null)
			{
				Memberlist.InitializeMemberlist (details.Members, (CurrentDetails.Members.Count >= 5));
			}
			else if (ShowMemberListWhenReady)
			{
				ShowMemberListWhenReady = false;
				ShowMemberlist ();
			}
			if (ShowBlackmailButton != null)
			{
				ShowBlackmailButton.isEnabled = isCurrentWorld;
			}
			if (CreateBlackmailButton != null)
			{
				// Creating a blackmail requires the current world, the player leading an alliance,
				// and the shown alliance not being the player's own.
				CreateBlackmailButton.isEnabled = isCurrentWorld && GameApi.Instance.Alliance != null && GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER && !this.OwnAllianceDetails;
			}
		}
	}

	/// <summary>
	/// Call before showing the panel for an alliance; the known values stay on screen until the
	/// details response arrives, so a caller that passes none sees an empty name, 0/100 and a power
	/// of 0.
	/// </summary>
	public void InitializeDetails(long allianceId, string knownName = "", int knownMembers = 0, long knownPower = 0)
	{
		CurrentRequestedAllianceId = allianceId;
		ShowMemberListWhenReady = false;
		// The own-alliance flag is recomputed on each call, and switching from the own alliance to
		// another detaches its handlers at once.
		if (GameApi.Instance.Alliance != null && CurrentRequestedAllianceId == GameApi.Instance.Alliance.Id)
		{
			OwnAllianceDetails = true;
		}
		else
		{
			if (OwnAllianceDetails)
			{
				OwnAllianceDetails = false;
				GameApi.Instance.OnAlliancePropertyChange -= OnAlliancePropertyChange;
				GameApi.Instance.OnOnlineStateChanged -= OnMemberOnlineStatusChange;
			}
		}

		// Re-entered for the player's own alliance, the handlers are detached first so they stay
		// subscribed once.
		if (OwnAllianceDetails)
		{
			GameApi.Instance.OnAlliancePropertyChange -= OnAlliancePropertyChange;
			GameApi.Instance.OnOnlineStateChanged -= OnMemberOnlineStatusChange;
			GameApi.Instance.OnAlliancePropertyChange += OnAlliancePropertyChange;
			GameApi.Instance.OnOnlineStateChanged += OnMemberOnlineStatusChange;
		}

		// All action buttons start disabled and are re-enabled only by HandleOnAllianceDetails, so
		// nothing can be pressed before the details are known.
		if (ShowBlackmailButton != null)
		{
			ShowBlackmailButton.isEnabled = false;
		}
		if (CreateBlackmailButton != null)
		{
			CreateBlackmailButton.isEnabled = false;
		}
		if (JoinButton != null)
		{
			JoinButton.isEnabled = false;
		}

		NameLabel.text = knownName;
		MembersLabel.text = knownMembers + "/100"; // Alliance max member 100
		PowerLabel.text = NumberFormatter.Number (knownPower);
		if (DiplomacyDropdown != null)
		{
			DiplomacyDropdown.Initialize (allianceId);
		}
		UpdateDiplomacyStatus ();
		if (TabManager != null)
		{
			TabManager.ShowTab (0);
		}

		// Cleared before the request so ShowMemberlist defers until the new details arrive instead
		// of showing the previous alliance's members.
		CurrentDetails = null;
		GameApi.Instance.GetAllianceDetails (allianceId);
	}

	void Instance_OnDiplomacyUpdated (long[] friends, long[] foes)
	{
		UpdateDiplomacyStatus ();
	}

	private void UpdateDiplomacyStatus()
	{
		if (DiplomacyIcon != null)
		{
			DiplomacyIcon.Status = GameApi.Instance.GetDiplomacyStatus (CurrentRequestedAllianceId);
		}
	}

	/// <summary>
	/// Only role, member-count and retention-phase changes trigger a new details request; other
	/// properties are ignored.
	/// </summary>
	private void OnAlliancePropertyChange(string property, string newValue, string oldValue, long playerId, string playerName)
	{
		if (property == "memberRoles" || property == "memberCount" || property == "retentionPhase")
		{
			GameApi.Instance.GetAllianceDetails (CurrentRequestedAllianceId);
		}
	}

	/// <summary>
	/// Re-requests details when a member listed as INACTIVE comes online, at most once per event;
	/// going offline, or a member not in the list, changes nothing.
	/// </summary>
	private void OnMemberOnlineStatusChange(ChatMember member, bool online)
	{
		if (OwnAllianceDetails)
		{
			// users going online could mean we need to refresh the inactivity status...
			if (online && CurrentDetails != null)
			{
				foreach (AllianceMember m in CurrentDetails.Members)
				{
					if (m.Id == member.Id && m.Active == AllianceMember.RetentionActiveType.INACTIVE)
					{
						GameApi.Instance.GetAllianceDetails (CurrentRequestedAllianceId);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// On success the join and detail views close and the alliance view opens; on failure a modal
	/// error is shown.
	/// </summary>
	public void RequestJoin()
	{
		GameApi.Instance.JoinAlliance (CurrentRequestedAllianceId).watch ().OnFinished += delegate(bool isSuccess) { 
			if(isSuccess) {
				DisableLogging.Logger.Log("Success!");
				UIViewManager.Instance.AllianceJoinView.Hide();
				UIViewManager.Instance.AllianceDetailView.Hide();
				UIViewManager.Instance.AllianceView.Show();
			}
			else
			{
				UIViewManager.Instance.ShowModal("ERROR", "Cannot join alliance, an error occured.");
			}
		};
	}

	/// <summary>
	/// Before details exist the request is remembered; afterwards the member list view is toggled
	/// and filled without activity indicators.
	/// </summary>
	public void ShowMemberlist()
	{
		if (CurrentDetails == null)
		{
			ShowMemberListWhenReady = true;
		}
		else
		{
			MemberlistView.Toggle ();
			MemberlistView.GetComponent<UIAllianceMemberlist> ().InitializeMemberlist (CurrentDetails.Members, false);
		}
	}

	public void OnTabDidShowContent(string id)
	{
		if (id == "diplomacy" && BlackmailedList != null)
		{
			BlackmailedList.AllianceId = CurrentRequestedAllianceId;
		}
	}

	public void ShowCreateBlackmailView()
	{
		CreateBlackmailView.Toggle ();
		CreateBlackmailView.GetComponent<UICreateBlackmailingView> ().AllianceId = CurrentRequestedAllianceId;
	}
}
