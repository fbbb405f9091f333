/*
 * Shows the player's name once at Start, and only when GameApi exists and its status is LOGIN.
 */
using UnityEngine;

public class UIPlayerNameLabel : MonoBehaviour {

	void Start () {
		if (GameApi.Instance != null &&
				GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN) {
            GetComponent<UILabel>().text = GameApi.Instance.PlayerName;
        }
	}
}
