/*
 * Colors a sprite by one user's online state. Initialize stores the user id, starts offline,
 * checks at once and then every six seconds after a one-second delay. The OnOnlineStateChanged
 * subscription made in Start rechecks when that user's state changes. Checks are skipped while the
 * object is inactive in the hierarchy.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIOnlineIndicator : MonoBehaviour {
	public Color ColorOnline;
	public Color ColorOffline;
	private UISprite Sprite;
	private long UserId;

	void Start () {
		GameApi.Instance.OnOnlineStateChanged += HandleOnOnlineStateChanged;
	}

	public void Initialize ( long userId ) {
		UserId = userId;
		Sprite = GetComponent<UISprite>();
		Sprite.color = ColorOffline;
		CheckOnlineState();
		InvokeRepeating("CheckOnlineState", 1, 6f);
	}
	
	void OnDestroy() {
		CancelInvoke("CheckOnlineState");
		GameApi.Instance.OnOnlineStateChanged -= HandleOnOnlineStateChanged;
	}

	void HandleOnOnlineStateChanged (ChatMember member, bool online)
	{
		if (member.Id == UserId) {
			CheckOnlineState();
		}
	}


	private void CheckOnlineState() {
		if(gameObject.activeInHierarchy) {
			if(GameApi.Instance.GetOnlineState(UserId)) {
				SetOnline();
			} else {
				SetOffline();
			}
		}
	}
	
	void SetOnline () {
		Sprite.color = ColorOnline;
	}

	void SetOffline () {
		Sprite.color = ColorOffline;
	}
}
