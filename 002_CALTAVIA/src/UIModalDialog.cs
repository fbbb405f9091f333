/*
 * Shows a yes/no dialog whose callback fires at most once per Initialize. Okay passes true, and
 * closing the dialog or hiding the view passes false. Initialize resets DelegateInvoked, so the
 * dialog can be reused.
 */
using UnityEngine;
using System;

public class UIModalDialog : MonoBehaviour {
	public UILabel TitleLabel;
	public UILabel TextLabel;

	private bool DelegateInvoked;

	public Action<bool> CurrentDelegateAction;

    public void ClickCloseButton()
    {
		if (!DelegateInvoked && CurrentDelegateAction != null) {
	        DelegateInvoked = true;
			CurrentDelegateAction(false);
		}
    }

    public void ClickOkayButton()
    {
		if (!DelegateInvoked && CurrentDelegateAction != null) {
    	    DelegateInvoked = true;
			CurrentDelegateAction(true);
		}
    }
	
	void OnViewHide () {
		if (!DelegateInvoked && CurrentDelegateAction != null) {
    	    DelegateInvoked = true;
			CurrentDelegateAction(false);
		}
	}
	
	public void Initialize( string title, string text, Action<bool> delegateAction) {
		TitleLabel.text = title;
		TextLabel.text = text;
		CurrentDelegateAction = delegateAction;
		DelegateInvoked = false;
	}
}
