/*
 * Button action that shows TargetView, optionally selects a tab in it, then hides the UIView that
 * contains this button, if there is one.
 */
using UnityEngine;

public class UIJumpToView : MonoBehaviour {
	
	public UIView TargetView;
	public UITabButton PreselectTab;
	
	public void JumpTo()
	{
		TargetView.Show(false);
		
		if(PreselectTab != null)
		{
			PreselectTab.SelectTabIndex();
		}

		UIView parentView = NGUITools.FindInParents<UIView>(gameObject);
		if(parentView != null)
		{
		    parentView.Hide();
		}
	}
}
