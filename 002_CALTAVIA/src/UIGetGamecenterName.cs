/*
 * Once the game service reports a connected player, fills the UIInput on this object with that
 * player's game-service name.
 */
using UnityEngine;

public class UIGetGamecenterName: MonoBehaviour {

	void Start () {
		UM_GameServiceManager.OnPlayerConnected += () =>
		{
			OnGameServiceConnected();
		};


	}

	private void OnGameServiceConnected() {
		DisableLogging.Logger.Log("Set prefilled name");
		GetComponent<UIInput>().value = ClientPlatform.GetGameServiceName();
	}

}
