/*
 * Fills one alliance member row and keeps that member for later clicks, so SetMember must run
 * before ShowMenu or ShowActivityTooltip. SetMember passes the member's role and power to SetRole
 * and names the object after the numeric role and the member name. It shows the login sprite only
 * when the alliance is loaded and the member is not INACTIVE.
 */
using UnityEngine;

using DisableLogging;

using CALTAVIA.Network.Objects;

public class UIMemberlistEntry : UISortableByRole {

	public UILabel NameLabel;
	public UILabel PowerLabel;
	public UIOnlineIndicator OnlineIndicator;
	public UISprite LoginIndicator;
	private AllianceMember Member;
	private bool ShowInternalMenu;
	

	public void SetMember( AllianceMember member, bool showInternalMenu, bool overrideShowActivityIndicator = true ) {
		if (OnlineIndicator != null) {
			OnlineIndicator.Initialize (member.Id);
		}

		Member = member;
		ShowInternalMenu = showInternalMenu;
		this.SetRole(member.Role, member.Power, false);
		// For example, role value 2 and name "Ann" give the object name "2_Ann".
		gameObject.name = ((int)member.Role).ToString() + "_" + member.Name;
	
		NameLabel.text = member.Name;
		PowerLabel.text = member.Power.ToString("N0");
		
		if (LoginIndicator != null)
		{
			if (overrideShowActivityIndicator && GameApi.Instance.Alliance != null)
			{
				if (member.Active != AllianceMember.RetentionActiveType.INACTIVE)
				{
					LoginIndicator.enabled = true;
					// The sprite name comes from the enum value's name. ShowActivityTooltip builds
					// the same key.
					LoginIndicator.spriteName = "login_" + member.Active.ToString();
				}
				else
				{
					LoginIndicator.enabled = false;
				}
			}
			else
			{
				LoginIndicator.enabled = false;
			}
		}
	}

	public void ShowMenu () {
		DisableLogging.Logger.Log("ShowMenu...");
		// ShowInternalMenu was captured by SetMember. It chooses the alliance actions menu over
		// the general user menu.
		if (ShowInternalMenu) {
			UIViewManager.Instance.ShowAllianceMemberActions( Member );	
		} else {
			UIViewManager.Instance.ShowUserInteractionMenu( Member.Id, Member.Name, true, -1, Member.WorldId );
		}
	}
	
	public void ShowActivityTooltip()
	{
		UICustomTooltip.Instance.Show("login_" + Member.Active.ToString(), LoginIndicator.transform, "login_" + Member.Active.ToString(), true);
	}
}
