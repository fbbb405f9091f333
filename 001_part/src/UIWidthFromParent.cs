/*
 * Sizes this widget to its parent widget's width minus 2. If the parent has no widget, it falls
 * back to the grandparent panel's width.
 */
using UnityEngine;

public class UIWidthFromParent : MonoBehaviour {
    
    #region public_methods
    [ContextMenu("Execute")]
    public void UpdateWidth() {
        // Assumes a parent transform exists, and a grandparent as well when the fallback is taken.
        // For example, a parent width of 300 gives 298.
        UIWidget parentWidget = this.transform.parent.GetComponent<UIWidget>();
        if (parentWidget != null) {
            GetComponent<UIWidget>().width = parentWidget.width - 2;
        } else {
            UIPanel panel = this.transform.parent.parent.GetComponent<UIPanel>();
            if (panel != null) {
                GetComponent<UIWidget>().width = Mathf.FloorToInt(panel.width - 2);
            }
        }
    }

    private void Start() {
        this.UpdateWidth();
    }
    #endregion
}
