/*
 * On Start, and from the context menu, sets this object's sprite or widget width to the nearest
 * parent panel's width, truncated to int. It then flags the nearest parent UITable, or failing
 * that a UITableAdvanced, to reposition.
 */
using UnityEngine;

public class UIWidthFromParentPanel : MonoBehaviour 
{
	[ContextMenu("Execute")]
	void Start () 
	{
		if(GetComponent<UISprite>() != null)
			GetComponent<UISprite>().width = 	((int)NGUITools.FindInParents<UIPanel>(gameObject).width);
		else if(GetComponent<UIWidget>() != null)
			GetComponent<UIWidget>().width = 	((int)NGUITools.FindInParents<UIPanel>(gameObject).width);

		//reposition tables

		UITable tbl = NGUITools.FindInParents<UITable>(gameObject);
		UITableAdvanced tblAd = NGUITools.FindInParents<UITableAdvanced>(gameObject);

		if(tbl != null)
			tbl.repositionNow = true;
		else if(tblAd != null)
			tblAd.repositionNow = true;
	}
}
