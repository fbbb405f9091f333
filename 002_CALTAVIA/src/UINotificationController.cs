/*
 * Stacks notification popups in the attached table. ShowNotification adds a popup child, hands it
 * the text-to-icon entries, which the popup reads in its own Start, and asks for a delayed
 * reposition. Table is set in Start, so ShowNotification must not be called earlier.
 */
using UnityEngine;

using System.Collections.Generic;

public class UINotificationController : MonoBehaviour {

	public GameObject PrefabNotification;
	private UITable Table;

	void Start () {
		Table = GetComponent<UITable>();
	}
	
	[ContextMenu("TestMessage")]
	public void TestMessage() {
		Dictionary<string, string> content = new Dictionary<string, string>();
		content.Add("lol", "TYPE_1");
		content.Add("lol2", "TYPE_1");
		content.Add("lol3", "TYPE_1");
		content.Add("lol4", "TYPE_1");
		ShowNotification( content );
	}

	public void ShowNotification(Dictionary<string, string> textIconEntries) {
		DisableLogging.Logger.Log("Show notification, item count: " + textIconEntries.Count);
		GameObject go = NGUITools.AddChild( Table.gameObject, PrefabNotification);
		go.GetComponent<UINotificationPopup>().Content = textIconEntries;
		Table.DelayedReposition();
	}	
	
}
