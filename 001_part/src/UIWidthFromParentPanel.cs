/*
 * Sets this widget's width to the nearest parent panel's width, truncating it to an integer. It
 * then asks the nearest parent table to lay out again so that the new width is taken into account.
 */
using UnityEngine;

public class UIWidthFromParentPanel : MonoBehaviour {

    #region public_methods
    [ContextMenu("Execute")]
    void Start() {
        // A UISprite is checked first, and the plain UIWidget case is used only when no sprite is
        // present.
        if (GetComponent<UISprite>() != null) {
            GetComponent<UISprite>().width = (int)NGUITools.FindInParents<UIPanel>(this.gameObject).width;
        } else if (GetComponent<UIWidget>() != null) {
            GetComponent<UIWidget>().width = (int)NGUITools.FindInParents<UIPanel>(this.gameObject).width;
        }

        UITable table = NGUITools.FindInParents<UITable>(this.gameObject);
        UITableAdvanced tableAdvanced = NGUITools.FindInParents<UITableAdvanced>(this.gameObject);
        if (table != null) {
            // Setting repositionNow makes the table reposition its rows on its next update.
            table.repositionNow = true;
        } else if(tableAdvanced != null) {
            tableAdvanced.repositionNow = true;
        }
    }
    #endregion
}
