/*
 * Writes the graphics device version that Unity reports into this object's label.
 */
using UnityEngine;

public class UIRendererVersion : MonoBehaviour {
    void Start () {
        GetComponent<UILabel>().text = SystemInfo.graphicsDeviceVersion;
    }
}
