/*
 * Hides the UIView this button sits under, falling back to its grandparent's component.
 */
using UnityEngine;

public class UIViewCloseButton : MonoBehaviour
{
    public void CloseParentView()
    {
        UIView view = NGUITools.FindInParents<UIView>(transform);
        if (view == null)
            view = transform.parent.parent.GetComponent<UIView>();

        view.Hide();
    }
}
