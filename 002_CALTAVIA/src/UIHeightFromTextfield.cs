/*
 * Sizes this widget to fit a text label, in edit mode as well as at runtime. Height is Offset1 -
 * RowHeight + Body.height, so Offset1 100, RowHeight 20 and a 60-high label give 140. Anchors
 * update around the resize, and a parent UITable repositions at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIHeightFromTextfield : MonoBehaviour
{
	public UILabel Body;
	public int Offset1;
	public int RowHeight;

	private void Start()
	{
		Layout();
	}

	private void Layout()
	{
		Body.MarkAsChanged();
		Body.ProcessText();
		UIWidget[] componentsInChildren = transform.GetComponentsInChildren<UIWidget>();

		foreach (UIWidget widget in componentsInChildren)
		{
			widget.UpdateAnchors();
		}

		UIWidget component = GetComponent<UIWidget>();
		component.height = (Offset1 - RowHeight) + Body.height;

		foreach (UIWidget widget2 in componentsInChildren)
		{
			widget2.SetDirty();
			widget2.UpdateAnchors();
		}

		component.ResizeCollider();
		UITable componentInParent = GetComponentInParent<UITable>();

		if (componentInParent != null)
		{
			componentInParent.Reposition();
		}
	}
}
