/*
 * Sends a raw "quit" command over the FFClientConnection found in the scene.
 */
using UnityEngine;

public class UIForceReconnect : MonoBehaviour {

	public void ForceReconnectNow() {

		FindObjectOfType<FFClientConnection>().SendRaw("quit");
	}

}
