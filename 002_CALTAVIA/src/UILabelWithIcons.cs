/*
 * Repositions the icon grid, then updates the label's anchors so the label follows the new grid
 * size.
 */
using UnityEngine;

public class UILabelWithIcons : MonoBehaviour {

	public UILabel Label;
	public UIGrid Grid;
	
	void Start()
	{
		Layout();
	}

	public void Layout()
	{
		Grid.Reposition();

		Label.UpdateAnchors();
	}
}
