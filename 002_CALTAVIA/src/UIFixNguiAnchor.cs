/*
 * Recomputes the anchors of this object's UITexture once, at Start.
 */
using UnityEngine;

public class UIFixNguiAnchor : MonoBehaviour {

	void Start () {
		GetComponent<UITexture>().ResetAndUpdateAnchors();

	}
}
