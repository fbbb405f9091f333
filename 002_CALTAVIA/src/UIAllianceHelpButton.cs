/*
 * Shows a help button while GameApi reports pending help requests and hides it when none remain;
 * clicking it announces the help, plays a points tween and sends the help.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using DisableLogging;

public class UIAllianceHelpButton : MonoBehaviour {

	public UITweenGroup Tween;
	public UITweenGroup TweenPoints;
	public UILabel PointsLabel;

	// Use this for initialization
	void Start () {
		// The sprite starts hidden and is then shown or hidden according to the current request
		// count.
		GetComponent<UISprite> ().enabled = false;
		GameApi.Instance.OnHelpRequestsChanged += HandleOnHelpRequestsChanged;
		HandleOnHelpRequestsChanged (GameApi.Instance.HelpRequests);
	}

	void OnDestroy()
	{
		GameApi.Instance.OnHelpRequestsChanged -= HandleOnHelpRequestsChanged;
	}

	void HandleOnHelpRequestsChanged (int count)
	{
		if (count > 0)
		{
			Show ();
		}
		else
		{
			Hide ();
		}
	}

	public void ClickHelp()
	{
		UIViewManager.Instance.ShowNotification (new System.Collections.Generic.List<string>(){
			GarnetecLocalization.GetFormattedValue("ui.help_done", GameApi.Instance.HelpRequests),
		});
		TweenPoints.Reset ();
		TweenPoints.PlayForward ();
		// HelpRequests is read before SendHelp and gives 100 points per request: 3 requests show +
		// 300.
		PointsLabel.text = string.Format ("+ {0}", GameApi.Instance.HelpRequests * 100);
		GameApi.Instance.SendHelp ();
		Hide ();
	}

	void Show()
	{
		GetComponent<UISprite> ().enabled = true;
		GetComponent<Collider> ().enabled = true;
		Tween.Play();
	}

	/// <summary>
	/// Hiding disables clicks and plays the tween backwards; the sprite itself stays enabled.
	/// </summary>
	void Hide()
	{
		GetComponent<Collider> ().enabled = false;
		Tween.PlayReverse();
	}

}
