/*
 * Turns clicks on coordinate links inside a label into a map jump. The link text under the pointer
 * is parsed into three bar-separated parts and, when valid, passed to UIViewManager.
 */
using UnityEngine;
using System;

public class UIResponsiveLabel : MonoBehaviour {

	// Use this for initialization
	void Start() {

    }

    /// <summary>
    /// Accepts text that contains coord and has exactly three parts, e.g. coord|12|34 gives X 12
    /// and Y 34; anything else returns null.
    /// </summary>
    private WorldCoordinates ExtractCoord(string rawString) {
		if(rawString != null && rawString.Contains("coord"))
        {
            string[] strArr = rawString.Split('|');
            if(strArr.Length == 3) {
                WorldCoordinates res = new WorldCoordinates();

                res.PosX = Convert.ToInt32(strArr[1]);
                res.PosY = Convert.ToInt32(strArr[2]);

                return res;
            }
        }
        return null;
    }

    private void OnClickCoords(WorldCoordinates coords) {
        // The jump is skipped when no view manager exists, but the click is still logged.
        if(UIViewManager.Instance != null) {
            UIViewManager.Instance.JumpToCoordinates(coords.PosX, coords.PosY, true, true);
        }
        DisableLogging.Logger.Log($"Clicked on Coords: {coords}");
    }

    void OnClick() {
        UILabel label = gameObject.GetComponent<UILabel>();
		
        string clickedText = label.GetUrlAtPosition(UICamera.lastWorldPosition);
        DisableLogging.Logger.Log("-"+clickedText+"-"+clickedText);

        if(clickedText != null && clickedText.Length > 0) {

            WorldCoordinates col = ExtractCoord(clickedText);

            if(col != null && col.IsValid) {
                OnClickCoords(col);
            }
        }
    }

}
