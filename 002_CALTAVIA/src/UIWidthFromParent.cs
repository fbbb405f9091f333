/*
 * Sizes this object's UIWidget two units narrower than its parent's widget or, failing that, its
 * grandparent UIPanel; runs on Start and from the context menu.
 */
using UnityEngine;

public class UIWidthFromParent : MonoBehaviour {

	[ContextMenu("Execute")]
	public void UpdateWidth() {
		var parentWidget = transform.parent.GetComponent<UIWidget>();
		if(parentWidget != null)//if Widget no panel
			GetComponent<UIWidget>().width = parentWidget.width-2;
		else {
			var foo = transform.parent.parent.GetComponent<UIPanel>();
			if(foo != null)//if panel
				GetComponent<UIWidget>().width = Mathf.FloorToInt(foo.width - 2);
		}
	}
	
	void Start() {
		UpdateWidth();
	}
}
