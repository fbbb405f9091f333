/*
 * Labels a role group header. SetTitle passes the role with zero power to SetRole, names the
 * object after the role and shows the localized rank title.
 */
using UnityEngine;

using CALTAVIA.Network.Messages;

public class UIMemberlistSubHeader : UISortableByRole {
	public UILabel Label;
	
	
	public void SetTitle( AllianceRoleType role )
	{
		SetRole (role, 0, true);
		gameObject.name = "Role_" + role.ToString() + "_" + ((int)role).ToString();
		Label.text = GarnetecLocalization.GetFormattedValue("ui.alliance_rank_" + role.ToString());
	}
}
