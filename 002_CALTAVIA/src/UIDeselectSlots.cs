/*
 * Deselects the selected base building when the mouse is released with nothing hovered except the
 * fallthrough object.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIDeselectSlots : MonoBehaviour
{
    void OnMouseUp()
    {
        if (ClickableBaseBuilding.SelectedBuilding != null)
        {
            //Not hovering, but far behind the camera
            if (UICamera.hoveredObject == UICamera.fallThrough)
            {
                ClickableBaseBuilding.SelectedBuilding.Deselect();
            }
        }
    }
}
