/*
 * Flashes a line whenever any chat member goes online or offline. The text and color follow the
 * new state, and the alpha tween restarts from its beginning so repeated events replay it.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIOnlineStatusNotification : MonoBehaviour {
	public Color ColorOnline;
	public Color ColorOffline;
	public UILabel Label;
	public TweenAlpha Tween;
	
	
	void Start () {
		GameApi.Instance.OnOnlineStateChanged += HandleOnOnlineStateChanged;
	}
	
	void OnDestroy() {
		GameApi.Instance.OnOnlineStateChanged -= HandleOnOnlineStateChanged;
	}

	void HandleOnOnlineStateChanged (ChatMember member, bool online)
	{
		if (online) {
			Label.color = ColorOnline;
			Label.text = string.Format("{0} is now online.",member.Label );
		} else {
			Label.color = ColorOffline;
			Label.text = string.Format("{0} is now offline.",member.Label);
		}
		
		Tween.ResetToBeginning();
		Tween.PlayForward();
	}
}
