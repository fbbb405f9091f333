/*
 * Moves the map view either to typed coordinates, converted to real world coordinates, or to the
 * player's own city.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIJumpToBox : MonoBehaviour {
	public WorldMap Map;
	
	public UINumpadInput InputX;
	public UINumpadInput InputY;

	// Use this for initialization
	void Start () {
	
	}
	
	public void JumpToCoordinates() {
		DisableLogging.Logger.Log ("Jump to: " + InputX.Value + "_" + InputY.Value);

		int realX = (int) InputX.Value;
		int realY = (int) InputY.Value;
		// The out parameters replace the plain casts with converted values, which are both jumped
		// to and reported as a searchCoord client event.
		GameApi.Instance.ToRealWorldCoords ((int)InputX.Value, (int)InputY.Value, out realX, out realY);

        UIViewManager.Instance.JumpToCoordinates(realX, realY);

        GameApi.Instance.ClientEvent("searchCoord", new KeyValuePair<string, string>("x", realX.ToString()), new KeyValuePair<string, string>("y", realY.ToString()));
	}

	public void JumpToHome() {
		DisableLogging.Logger.Log ("Jump to: " + GameApi.Instance.PlayerCity.X + "_" + GameApi.Instance.PlayerCity.Y);
        // Home uses the stored city coordinates directly, with no conversion.
        UIViewManager.Instance.JumpToCoordinates(GameApi.Instance.PlayerCity.X, GameApi.Instance.PlayerCity.Y);
	}
}
