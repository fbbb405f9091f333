/*
 * Labels this object on screen with whether its parent panel reports its widget as visible.
 */
using UnityEngine;

public class DebugTextureShader : MonoBehaviour {
    UIPanel Panel;
    Camera cam;

    // Use this for initialization
    void Start ()
    {
        this.Panel = GetComponentInParent<UIPanel>();
        this.cam = Panel.root.GetComponentInChildren<Camera>();
	}

    void OnGUI()
    {
        if (this.Panel != null)
        {
            var _pos = cam.WorldToScreenPoint(transform.position);
            // Screen y grows upward but GUI y grows downward, hence the flip. The box is 300 wide
            // and centred on x.
            GUI.Box(new Rect(_pos.x - 150f, Screen.height - _pos.y, 300, 24), Panel.IsVisible(GetComponent<UIWidget>()).ToString());
        }
    }
}
