/*
 * Per-member action menu: ShowForMember stores the member and decides which buttons appear by
 * comparing the player's role with the member's. Only leaders and co-leaders see promote, demote
 * and kick, and resource sending appears when GameApi returns a resource_transfer building. Each
 * action sends its request and closes the enclosing view when the request finishes, whatever the
 * outcome.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using DisableLogging;

public class UIAllianceMemberMenu : MonoBehaviour
{
	public UITable ButtonTable;
	public GameObject ButtonSendResources;
	public GameObject ButtonPromote;
	public GameObject ButtonDemote;
	public GameObject ButtonKick;

	public UILabel LabelTitle;

	public AllianceMember Member;

	public void ShowForMember(AllianceMember member)
	{
		Logger.Log ("Setup dialog for member" + member.Name);

		LabelTitle.text = member.Name;
		Member = member;
		UpdateButtons ();


	}

	public void UpdateButtons()
	{
		AllianceStatus alliance = GameApi.Instance.Alliance;
		if (alliance != null)
		{
			if (HasBossRole (alliance.Role))
			{
				// Can't demote/promote the leader
				// Also can't promote/demote myself
				if (Member.Role != AllianceRoleType.LEADER)
				{
					// The checks treat a lower enum value as a lower rank; demote needs the member
					// below the player and not an ASSISTANT.
					if (Member.Role != AllianceRoleType.ASSISTANT && (int)Member.Role < (int)alliance.Role)
					{
						ButtonDemote.SetActive (true);
					}
					else
					{
						ButtonDemote.SetActive (false);
					}
					// Promotion needs the member at least two values below the player, so the
					// result stays below the player's rank; a co-leader under a leader is the one
					// exception.
					if ((int)Member.Role < ((int)alliance.Role) - 1)
					{
						ButtonPromote.SetActive (true);
					}
					else if (Member.Role == AllianceRoleType.CO_LEADER && alliance.Role == AllianceRoleType.LEADER)
					{
						// We can promote a co lead to lead, but should get a warning
						ButtonPromote.SetActive (true);
					}
					else
					{
						ButtonPromote.SetActive (false);
					}
				}
				else
				{
					ButtonDemote.SetActive(false);
					ButtonPromote.SetActive(false);
				}

				// If the member is of a lower rank than we are, we can kick them
				if((int)Member.Role < (int)alliance.Role)
				{
					ButtonKick.SetActive(true);
				}
				else
				{
					ButtonKick.SetActive(false);
				}
			}
			else
			{
				ButtonPromote.SetActive (false);
				ButtonDemote.SetActive (false);
				ButtonKick.SetActive(false);
			}
			ButtonTable.repositionNow = true;

			// Resource sending is offered only when GameApi returns a resource_transfer building,
			// regardless of roles.
			if (GameApi.Instance.GetBuildingByKey ("resource_transfer") != null)
			{
				ButtonSendResources.SetActive (true);
			}
			else
			{
				ButtonSendResources.SetActive (false);
			}
		}
	}


	private bool HasBossRole(AllianceRoleType role)
	{
		if (role == AllianceRoleType.CO_LEADER || role == AllianceRoleType.LEADER)
			return true;

		return false;
	}

	/* Button Actions */

	public void Kick()
	{
		// Kicking asks for confirmation; the menu closes after the request finishes, or at once if
		// declined.
		UIViewManager.Instance.ShowModalConfirmation (GarnetecLocalization.GetFormattedValue ("ui.kick_member_title"),
			GarnetecLocalization.GetFormattedValue ("ui.kick_member_body"), delegate(bool obj) {
			if (obj)
			{
				GameApi.Instance.KickMember (Member.Id).watch ().OnFinished += delegate(bool success) {
					Close ();
				};
			}
			else
			{
				Close ();
			}
		});
	}

	public void Promote()
	{
		// A leader promoting a co-leader must confirm first, and that request is watched by the
		// view manager; other promotions are sent directly.
		if (Member.Role == AllianceRoleType.CO_LEADER && GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER)
		{
			// Co lead -> Lead
			UIViewManager.Instance.ShowModalConfirmation (GarnetecLocalization.GetFormattedValue ("ui.transfer_lead_title"),
				GarnetecLocalization.GetFormattedValue ("ui.transfer_lead_body"), delegate(bool obj) {
					if (obj)
					{
						UIViewManager.Instance.WatchRequest(GameApi.Instance.PromoteMember (Member.Id)).OnFinished += delegate(bool success) {
							Close ();
						};
					}
					else
					{
						Close ();
					}
			});
		}
		else
		{
			GameApi.Instance.PromoteMember (Member.Id).watch ().OnFinished += delegate(bool success) {
				Close ();
			};
		}
	}

	public void Demote()
	{
		UIViewManager.Instance.WatchRequest(GameApi.Instance.DemoteMember (Member.Id)).OnFinished += delegate(bool success) {
			Close ();
		};
	}

	/// <summary>
	/// Closes the nearest UIView above this object, which may be a parent rather than this object's
	/// own view.
	/// </summary>
	private void Close()
	{
		UIView v = NGUITools.FindInParents<UIView> (transform);
		v.Hide ();
	}

	public void SendPrivateMessage()
	{
		GetComponent<UIView> ().Hide ();
		UIViewManager.Instance.SendMessageTo (Member.Id, Member.Name);
	}

	public void SendResources()
	{
		GetComponent<UIView> ().Hide ();
		UIViewManager.Instance.ShowSendResourcesView (Member.Name, Member.Id, Member.X, Member.Y);
	}
}
