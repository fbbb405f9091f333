using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIUserInteractionMenu : MonoBehaviour 
{
	public FFEmojiLabelAddon Title;						// Name of the user or alliance to display user in the center
	public UIDiplomacyIcon DiplomacyIcon;				// MySky/PeaceMe... etc. Icon on the left side of title
	
	public UITable ButtonTable;							// Table that will contain the buttons

	public UnityEngine.GameObject BlockButton;			// Blacklist a user
	public UnityEngine.GameObject AllianceButton;		// Alliance Profile
	public UnityEngine.GameObject AllianceInviteButton; // Invitations to any alliance
	public UnityEngine.GameObject AllianceSendResourceButton; // Transfer resources to another alliance user
	public UnityEngine.GameObject SendMessageButton; 	// Direct mail to user
	public UnityEngine.GameObject NoActionsLabel;		// No info and no action possible

	public UnityEngine.GameObject AssignTitlesButton;		// Assign titles to the user

	// Id and Title of current user (for actions)
	public long CurrentId;
	public long CurrentAllianceId;
	public string CurrentName;

	/// <summary>
	/// Installs/Updates the title and the buttons for a user
	/// </summary>
	/// <param name="id">Id of the user</param>
	/// <param name="name">Name of the user</param>
	/// <param name="showBlockButton">If set to <c>true</c> show block button when valid.</param>
	/// <param name="worldId">World to allow action in</param>
	public void ShowForUser(long id, string name, bool showBlockButton = true, long allianceId = -1, int worldId = 0)
	{
		GameApi api = GameApi.Instance;

		// Actions are only allowed for users of the own world
		bool isAllowedTarget = worldId == 0 || worldId == api.WorldId;

		// Setup interaction menu

		if (api.PlayerId != id)
		{
			CurrentId = id;
			CurrentName = name;
			CurrentAllianceId = allianceId;

			if ( SendMessageButton != null ){SendMessageButton.SetActive(isAllowedTarget);}

			if ( CurrentAllianceId > 0 )
			{
				AllianceButton.SetActive(true);
			}
			else
			{
				AllianceButton.SetActive(false);
			}

			AllianceSendResourceButton.SetActive(false);
			// Members of the player's own alliance get send resources when the resource_transfer
			// building exists; this replaces both the alliance button and the block button.
			if (CurrentAllianceId > 0 && api.Alliance != null && CurrentAllianceId == api.Alliance.Id && api.GetBuildingByKey("resource_transfer") != null)
			{
				showBlockButton = false;
				AllianceSendResourceButton.SetActive(true);
				AllianceButton.SetActive(false);
			}

			if (showBlockButton && isAllowedTarget != false)
			{
				BlockButton.SetActive(true);
			}
			else
			{
				BlockButton.SetActive(false);
			}

			// Invites need a leader or co-leader role and a target outside the player's own
			// alliance.
			if ( isAllowedTarget != false && api.Alliance != null && api.Alliance.Id != CurrentAllianceId && ( api.Alliance.Role == AllianceRoleType.LEADER || api.Alliance.Role == AllianceRoleType.CO_LEADER ) )
			{
				AllianceInviteButton.SetActive(true);
			}
			else
			{
				AllianceInviteButton.SetActive(false);
			}

			AssignTitlesButton.SetActive(isAllowedTarget);

			if ( !api.IsEligibleForTitleAssignment )
			{
				AssignTitlesButton.GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.interaction_titles");
			}
			else if (api.TheDonId == id)
			{
				// The player with TheDonId counts against a limit of 1 title; everyone else shows
				// their assigned count out of 2.
				AssignTitlesButton.GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.interaction_titles")+" (1/1)";
			}
			else
			{
				AssignTitlesButton.GetComponentInChildren<UILabel>().text = GarnetecLocalization.GetFormattedValue("ui.interaction_titles")+" ("+api.GetAssignedTitlesCount(id)+"/2)";
			}

			// Setup titles
			if ( !string.IsNullOrEmpty(CurrentName) )
			{
				DiplomacyIcon.Status = GameApi.Instance.GetDiplomacyStatus( CurrentAllianceId );

				DiplomacyIcon.gameObject.SetActive(DiplomacyIcon.Status != DiplomacyStatusType.NONE);
				Title.text = CurrentName;
			}
			else
			{
				Title.text = "ACTIONS";
				DiplomacyIcon.gameObject.SetActive(false);
			}

			// Update Buttons
			ButtonTable.repositionNow = true;

			if (NoActionsLabel != null)
			{
				// Counts UIButton components in the table; whether inactive buttons are counted
				// depends on the GetComponentsInChildren overload used.
				NoActionsLabel.SetActive(ButtonTable.GetComponentsInChildren<UIButton>().Length == 0);
			}
		}
	}

	/// <summary>
	/// Loads the direct mail view but also pre-fills the sned message box (including hidden id)
	/// </summary>
	public void SendPrivateMessage()
	{
		GetComponent<UIView>().Hide();
		UIViewManager.Instance.SendMessageTo(CurrentId, CurrentName, null);
	}

	/// <summary>
	/// User wants to blacklist a user.
	/// </summary>
	public void BlockUser()
	{
		GetComponent<UIView>().Hide();
		UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.user_blocked_title"), GarnetecLocalization.GetFormattedValue("ui.user_blocked_text"), delegate(bool obj) {
			if ( obj ) 
			{
				// The success notice is shown only after the server confirms; a failure shows
				// nothing here.
				GameApi.Instance.AddToBlacklist(CurrentId, CurrentName).watch().OnFinished += delegate(bool success) {
					if ( success ) {
						UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.blacklist_added_message", CurrentName));
					}
				};
			}
		});
	}

	/// <summary>
	/// Opens up a confirmation, sends an invite and shows a message afterwards
	/// </summary>
	public void SendInvite()
	{
		GetComponent<UIView>().Hide();
		UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.user_invite_title"),  GarnetecLocalization.GetFormattedValue("ui.user_invite_body"), delegate(bool confirmed)
		{
			if ( confirmed )
			{
				var request = UIViewManager.Instance.WatchRequest(GameApi.Instance.SendInvitation(CurrentId));
				request.OnFinished += delegate(bool success) {
					if ( success ) {
						UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.invitation_sent"));
					}
				};
			}
		});
	}

	/// <summary>
	/// Shows the alliance detail view.
	/// </summary>
	public void ShowAllianceProfile()
	{
		GetComponent<UIView>().Hide();
		UIViewManager.Instance.ShowAllianceDetailView(CurrentAllianceId);
	}

	/// <summary>
	/// Shows the Resource transfer window.
	/// </summary>
	public void SendResources()
	{
		GetComponent<UIView>().Hide();
		UIViewManager.Instance.ShowSendResourcesView(CurrentName, CurrentId);
	}

	/// <summary>
	/// Assigns the titles.
	/// </summary>
	public void AssignTitles()
	{
		GetComponent<UIView>().Hide();
		UIViewManager.Instance.ShowAssignTitlesView(CurrentName, CurrentId);
	}
}
