/*
 * Opens the VIP detail for Level on the nearest parent UIVipOverview.
 */
using UnityEngine;

public class UIVipButton : MonoBehaviour {
    public int Level;

    public void ShowDetails() {
        NGUITools.FindInParents<UIVipOverview>(gameObject).ShowDetails(Level);
    }
}
