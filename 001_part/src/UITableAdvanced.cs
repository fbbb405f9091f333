/*
 * Extends the table layout with zebra-striped row backgrounds and a placeholder object that is
 * shown only while the table has no children. Enabling the table, starting it, and any change to
 * its child list all refresh the placeholder. Repositioning recolors the rows first, then runs the
 * base layout, then refreshes the placeholder again.
 */
using UnityEngine;

public class UITableAdvanced : UITable {

    #region public_variables
    public Color RowColor1;
    public Color RowColor2;
    public string RowColorChildName;
    public GameObject EnableOnZeroItems;
    #endregion

    #region private_variables
    private int CurrentCount;
    #endregion

    #region private_methods
    private void OnEnable() {
        // Asks the base table to lay itself out again once it becomes enabled.
        this.repositionNow = true;
        CheckForItems();
    }

    private void Start() {
        CheckForItems();
    }

    private void OnTransformChildrenChanged() {
        CheckForItems();
    }

    [ContextMenu("Execute")]
    public override void Reposition() {
        bool current = true;
        this.CurrentCount = 0;
        foreach (Transform child in base.GetChildList()) {
            this.CurrentCount++;
            UISprite sprite = null;
            // With no child name set, the row's own sprite is striped, unless the row carries
            // UIIgnoreRowColor. With a name set, the sprite on the named sub-object is used and
            // the ignore marker is not checked.
            if (string.IsNullOrEmpty(RowColorChildName)) {
                if (child.GetComponent<UIIgnoreRowColor>() == null && child.GetComponent<UISprite>() != null) {
                    sprite = child.GetComponent<UISprite>();
                }
            } else {
                Transform subChild = child.Find(RowColorChildName);
                if (subChild != null) {
                    sprite = subChild.GetComponent<UISprite>();
                }
            }

            if (sprite != null) {
                sprite.color = current ? this.RowColor1 : this.RowColor2;
                // The color flips only when a row was actually colored. For rows A (sprite), B
                // (ignored) and C (sprite), A gets RowColor1 and C gets RowColor2.
                current = !current;
            }
        }
        base.Reposition();

        CheckForItems();
    }

    private void CheckForItems() {
        if (EnableOnZeroItems != null) {
            if (transform.childCount <= 0) {
                EnableOnZeroItems.SetActive(true);
            } else if (transform.childCount > 0) {
                EnableOnZeroItems.SetActive(false);
            }
        }
    }
    #endregion
}
