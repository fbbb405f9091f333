using UnityEngine;

/// <summary>
/// Has a style field but draws nothing in OnGUI.
/// </summary>
public class LogToScreen : MonoBehaviour {
	
	#region public
	// Variables settable from IDE
	public GUIStyle DefaultStyle;
	#endregion public
	
	void Start () {
	}
	
	/// <summary>
	/// Use this for drawing labels, buttons, and any other GUI-centric
	/// functionality.
	/// </summary>
	void OnGUI () {
	}
}
