/*
 * Moves a UIWidget's four anchor offsets by fixed amounts when every listed condition holds, and
 * puts them back otherwise. Initialize records the widget's starting anchor values once as the
 * root. Each ExecuteFix then sets every anchor to root plus offset, or to the plain root when a
 * condition fails. ExecuteOn picks when this runs: Awake, Start, one frame after Start, or on each
 * screen orientation change reported by ClientPlatform.
 */
using System.Collections;
using UnityEngine;

public class UILayoutFixer : MonoBehaviour
{
	public StyleConditions[] Conditions;

	public StyleExecution ExecuteOn;

	public ScreenOrientation TestOrientation;

	public bool DontReset;

	public int AnchorOffsetLeft;

	public int AnchorOffsetRight;

	public int AnchorOffsetTop;

	public int AnchorOffsetBottom;

	public int RootAnchorLeft;

	public int RootAnchorRight;

	public int RootAnchorTop;

	public int RootAnchorBottom;

	UIWidget Widget;

	bool Initialized;

	/// <summary>
	/// Every condition must hold, so the first failing one stops the loop. A null or empty
	/// Conditions array counts as fulfilled. TestOrientation lets an orientation be faked, and
	/// Awake clears it outside the editor.
	/// </summary>
	public bool RequirementsFulfilled()
	{
		bool result = true;
		if (this.Conditions != null)
		{
			foreach (StyleConditions styleConditions in this.Conditions)
			{
				if (styleConditions == StyleConditions.DeviceHasNotch)
				{
                    if (!ClientPlatform.DeviceHasNotch())
					{
						result = false;
						break;
					}
				}
				else if (styleConditions == StyleConditions.LandscapeModeLeft)
				{
					if (Screen.orientation != ScreenOrientation.LandscapeLeft && this.TestOrientation != ScreenOrientation.LandscapeLeft)
					{
						result = false;
						break;
					}
				}
				else if (styleConditions == StyleConditions.LandscapeModeRight && Screen.orientation != ScreenOrientation.LandscapeRight && this.TestOrientation != ScreenOrientation.LandscapeRight)
				{
					result = false;
					break;
				}
			}
		}
		return result;
	}

	[ContextMenu("Refresh Now")]
	void ExecuteFix()
	{
		// Initialize runs only once, so the root values are captured before any offset is applied
		// and are not captured again on later calls.
		this.Initialize();
		if (this.RequirementsFulfilled())
		{
			// Example: with RootAnchorLeft 10 and AnchorOffsetLeft 20 the left anchor becomes 30,
			// and a reset would set it back to 10.
			this.Widget.leftAnchor.absolute = this.RootAnchorLeft + this.AnchorOffsetLeft;
			this.Widget.rightAnchor.absolute = this.RootAnchorRight + this.AnchorOffsetRight;
			this.Widget.topAnchor.absolute = this.RootAnchorTop + this.AnchorOffsetTop;
			this.Widget.bottomAnchor.absolute = this.RootAnchorBottom + this.AnchorOffsetBottom;
			this.Widget.UpdateAnchors();
		}
		else if (!this.DontReset)
		{
			this.Widget.leftAnchor.absolute = this.RootAnchorLeft;
			this.Widget.rightAnchor.absolute = this.RootAnchorRight;
			this.Widget.topAnchor.absolute = this.RootAnchorTop;
			this.Widget.bottomAnchor.absolute = this.RootAnchorBottom;
			this.Widget.UpdateAnchors();
		}
	}

	public void Initialize()
	{
		if (!Initialized)
		{
			if (Widget == null)
				Widget = GetComponent<UIWidget>();
			RootAnchorLeft = Widget.leftAnchor.absolute;
			RootAnchorRight = Widget.rightAnchor.absolute;
			RootAnchorTop = Widget.topAnchor.absolute;
			RootAnchorBottom = Widget.bottomAnchor.absolute;

			Initialized = true;
			// Every other fixer on the same object captures its roots now too. Otherwise one of
			// them could record anchors that this fixer has already shifted and treat them as its
			// root.
			foreach (var fixer in this.GetComponents<UILayoutFixer>())
				if (fixer != this)
					fixer.Initialize();
		}
	}

	void ClientPlatform_OnScreenOrientationChanged()
	{
		if (this.ExecuteOn == StyleExecution.OnOrientationChanged)
		{
			Debug.Log("ClientPlatform_OnScreenOrientationChanged: CHECK STYLE!");
			this.ExecuteFix();
		}
	}

	void Awake()
	{
		if (!Application.isEditor)
			this.TestOrientation = ScreenOrientation.Unknown;
		this.Widget = this.GetComponent<UIWidget>();
		if (this.ExecuteOn == StyleExecution.Awake)
			this.ExecuteFix();
	}

	/// <summary>
	/// Start is a coroutine, so the yield delays LateStart and the first OnOrientationChanged run
	/// by one frame.
	/// </summary>
	IEnumerator Start()
	{
        ClientPlatform.OnScreenOrientationChanged += ClientPlatform_OnScreenOrientationChanged;
		if (this.ExecuteOn == StyleExecution.Start)
			this.ExecuteFix();
		yield return null;
		if (this.ExecuteOn == StyleExecution.LateStart || this.ExecuteOn == StyleExecution.OnOrientationChanged)
			this.ExecuteFix();
	}

	void OnDestroy()
	{
        ClientPlatform.OnScreenOrientationChanged -= ClientPlatform_OnScreenOrientationChanged;
	}
}
