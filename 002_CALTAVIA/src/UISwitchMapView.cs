/*
 * Keeps exactly one of two scene setups visible, the world map or the base, each made of a camera
 * object, a root object and a UI root with a UITweenGroup. Showing a view activates its objects,
 * plays its UI tween forward and makes its camera the ActiveCamera. Hiding a view deactivates the
 * camera and root at once but only plays the UI tween in reverse. The tween-finished handlers then
 * turn that UI root off once the animation ends. Switch flips IsWorldView and then raises
 * OnViewSwitched.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

/// <summary>
/// This class manages the switch between world map and base view
/// </summary>
public class UISwitchMapView : MonoBehaviour
{
	public delegate void OnViewSwitchedHandler(bool worldMap, Camera activeCamera);
	/// <summary>
	/// Raised at the end of Switch, after IsWorldView and ActiveCamera are updated, so subscribers
	/// receive the new state.
	/// </summary>
	public static event OnViewSwitchedHandler OnViewSwitched;
	
	/// <summary>
	/// Assigned in Awake, so other components can reach it from their Start; if several exist, the
	/// last one to wake wins.
	/// </summary>
	public static UISwitchMapView Instance;
	
	public GameObject WorldCamera;
	public GameObject BaseCamera;
	/// <summary>
	/// Reassigned by ShowWorldView or ShowBaseView from the Camera component of the camera object
	/// just shown.
	/// </summary>
	public Camera ActiveCamera;
	public GameObject BaseRootObject;
	public GameObject WorldRootObject;
	public GameObject BaseUiRootObject;
	public GameObject WorldUiRootObject;
	public bool IsWorldView;
	
	private void Awake()
	{
		Instance = this;
	}
	
	// Use this for initialization
	private void Start ()
	{
		// The game starts in base view; the world UI root is not deactivated here, only its
		// reverse tween is started.
		HideWorldView();
		ShowBaseView();
		IsWorldView = false;
		
		// Hide methods leave the UI root active so the reverse tween can play; these handlers
		// deactivate it when its tween group finishes.
		BaseUiRootObject.GetComponent<UITweenGroup>().OnTweensFinished += HandleOnTweensFinishedBaseView;
		WorldUiRootObject.GetComponent<UITweenGroup>().OnTweensFinished += HandleOnTweensFinishedWorldView;
	}

	private void OnDestroy()
	{
		BaseUiRootObject.GetComponent<UITweenGroup>().OnTweensFinished -= HandleOnTweensFinishedBaseView;
		WorldUiRootObject.GetComponent<UITweenGroup>().OnTweensFinished -= HandleOnTweensFinishedWorldView;
	}

	private void HandleOnTweensFinishedBaseView()
	{
		// Checked against the current view, so a base UI tween that finishes while base view is
		// showing leaves the UI active.
		if (IsWorldView)
		{
			BaseUiRootObject.SetActive(false);
		}
	}
	
	private void HandleOnTweensFinishedWorldView()
	{
		if (!IsWorldView)
		{
			WorldUiRootObject.SetActive(false);
		}
	}
	
	public void Switch()
	{
		// Close all the views...
		UIView.CloseAllViews();
		
		// Switch
		if (IsWorldView)
		{
			HideWorldView();
			ShowBaseView();
			IsWorldView = false;
		}
		else
		{
			ShowWorldView();
			HideBaseView();
			IsWorldView = true;
		}

		if (OnViewSwitched != null)
		{
			OnViewSwitched(IsWorldView, ActiveCamera);
		}
	}
	
	private void ShowWorldView()
	{
		WorldCamera.SetActive(true);
		WorldRootObject.SetActive(true);
		WorldUiRootObject.SetActive(true);
		// The root is activated before Play so the tween runs on an active object.
		WorldUiRootObject.GetComponent<UITweenGroup>().Play();
		ActiveCamera = WorldCamera.GetComponent<Camera>();
	}
	
	private void HideWorldView()
	{
		WorldCamera.SetActive(false);
		WorldRootObject.SetActive(false);
		WorldUiRootObject.GetComponent<UITweenGroup>().PlayReverse();
	}
	
	private void ShowBaseView()
	{
		BaseCamera.SetActive(true);
		BaseRootObject.SetActive(true);
		BaseUiRootObject.SetActive(true);
		BaseUiRootObject.GetComponent<UITweenGroup>().Play();
		ActiveCamera = BaseCamera.GetComponent<Camera>();
	}
	
	private void HideBaseView()
	{
		// The selected building is deselected before the base root is deactivated along with it.
		if (ClickableBaseBuilding.SelectedBuilding != null)
		{
			ClickableBaseBuilding.SelectedBuilding.Deselect();
		}
		BaseCamera.SetActive(false);
		BaseRootObject.SetActive(false);
		BaseUiRootObject.GetComponent<UITweenGroup>().PlayReverse();
	}
}
