/*
 * Menu for the player's own alliance whose buttons depend on the player's role: leaders and
 * co-leaders get both mail buttons, and only the leader gets profile editing. Each action hides
 * this menu's view before opening the next view or sending the request, and leaving asks for
 * confirmation first.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using DisableLogging;

public class UIAllianceInteractionMenu : MonoBehaviour {
	
	public GameObject MailAll;
	public GameObject MailLeader;
	public GameObject LeaveAlliance;
	public GameObject ShowProfile;
	public GameObject EditProfile;
	public UITable ButtonTable;

	/// <summary>
	/// Does nothing while the player has no alliance; the button table is repositioned after
	/// visibility changes so hidden buttons leave no gaps.
	/// </summary>
	public void UpdateButtons()
	{
		AllianceStatus alliance = GameApi.Instance.Alliance;
		if (alliance != null)
		{
			if (HasBossRole (alliance.Role))
			{
				MailLeader.SetActive (true);
				MailAll.SetActive (true);
			}
			else
			{
				MailLeader.SetActive (false);
				MailAll.SetActive (false);
			}

			// Only the leader can edit alliances
			if (alliance.Role == AllianceRoleType.LEADER)
			{
				EditProfile.SetActive(true);
			}
			else
			{
				EditProfile.SetActive(false);
			}

			ButtonTable.repositionNow = true;
		}
	}

	private bool HasBossRole(AllianceRoleType role)
	{
		if (role == AllianceRoleType.CO_LEADER || role == AllianceRoleType.LEADER)
			return true;

		return false;
	}

	/* Button Actions */
	public void ButtonLeave()
	{
		UIViewManager.Instance.ShowModalConfirmation (GarnetecLocalization.GetFormattedValue ("ui.leave_alliance_title"),
			GarnetecLocalization.GetFormattedValue ("ui.leave_alliance_body"), delegate(bool obj) {
			if (obj)
			{
				GameApi.Instance.LeaveAlliance ();
				GetComponent<UIView>().Hide();
			}
		});
	}

	public void ButtonProfile()
	{
		GetComponent<UIView> ().Hide ();
		// Requires the player to have an alliance, since its Id is read without a null check.
		UIViewManager.Instance.ShowAllianceDetailView (GameApi.Instance.Alliance.Id);
	}
		
	public void ButtonEditProfile()
	{
		GetComponent<UIView>().Hide();
		UIViewManager.Instance.ShowAllianceEditProfile ();
	}

	public void WriteAll()
	{
		GetComponent<UIView> ().Hide ();
		UIViewManager.Instance.SendAllianceMessage (false);
	}

	public void WriteLeader()
	{
		GetComponent<UIView> ().Hide ();
		UIViewManager.Instance.SendAllianceMessage (true);
	}
}
