/*
 * Shows an error panel on the loading screen while the device is offline or the authentication
 * layer reports a non-empty server-down message, and hides it once neither holds. Update polls
 * ErrorMessage every frame and toggles the panel only when the state changes. While the panel is
 * shown, the retry button is hidden during a busy authentication.
 */
using UnityEngine;

public class UILoadingScreenErrorDisplay : MonoBehaviour
{
	public GameObject Display;
	public UILabel Message;
	public GameAuthentication GameAuthentication;
	public GameObject RetryButton;
	public GameObject SupportButton;

	private bool IsOn;

	/// <summary>
	/// Being offline takes priority over a server-down message; null means there is no error.
	/// </summary>
	public string ErrorMessage
	{
		get
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return GarnetecLocalization.GetFormattedValue("ui.error.offline");
			}

			if (GameAuthentication.ServerDownMessage != null && GameAuthentication.ServerDownMessage.Length > 0)
			{
				return GameAuthentication.ServerDownMessage;
			}

			return null;
		}
	}
	
	void Update()
	{
		string failMessage = ErrorMessage;

		// turn off
		if (failMessage == null && IsOn)
		{
			Display.SetActive(false);
			IsOn = false;
		}
		// turn on
		else if (failMessage != null && !IsOn)
		{
			Message.text = failMessage;
			Display.SetActive(true);
			IsOn = true;
		}

		if (IsOn)
		{
			// hide retry button if we are already busy retrying
			RetryButton.SetActive(!GameAuthentication.IsBusy);
		}
	}
}
