/*
 * Button label for an alliance join mode. SwitchNext cycles CLOSED to INVITE to OPEN and back to
 * CLOSED, and the label is the localized text of "joinmode." plus the enum name.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIJoinModeSwitch : MonoBehaviour {
	
	public UILabel OwnLabel;
	
	public JoinModeType CurrentType;
	
	void Start()
	{
		SetType(CurrentType);
	}
	
	public void SetType(JoinModeType type)
	{
		CurrentType = type;
		OwnLabel.text = GarnetecLocalization.GetFormattedValue("joinmode."+CurrentType.ToString());
	}
	
	public void SwitchNext()
	{
		// Any other value is left unchanged, but the label is still refreshed.
		if(CurrentType == CALTAVIA.Network.Objects.JoinModeType.CLOSED)
		{
			CurrentType = CALTAVIA.Network.Objects.JoinModeType.INVITE;
		}
		else if(CurrentType == CALTAVIA.Network.Objects.JoinModeType.INVITE)
		{
			CurrentType = CALTAVIA.Network.Objects.JoinModeType.OPEN;
		}
		else if(CurrentType == CALTAVIA.Network.Objects.JoinModeType.OPEN)
		{
			CurrentType = CALTAVIA.Network.Objects.JoinModeType.CLOSED;
		}
		
		OwnLabel.text = GarnetecLocalization.GetFormattedValue("joinmode."+CurrentType.ToString());
	}
}
