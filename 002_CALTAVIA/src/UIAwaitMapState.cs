/*
 * Plays a tween forward when the map's subscribe count reaches 4 or more, and plays it in reverse
 * when the count falls below 4.
 */
using UnityEngine;

public class UIAwaitMapState : MonoBehaviour
{
	public UITweenGroup Tween;

	void Start()
	{
		UIViewManager.Instance.Map.OnSubscribeCountChanged += HandleOnSubscribeCountChanged;
	}

	void OnDestroy()
	{
		UIViewManager.Instance.Map.OnSubscribeCountChanged -= HandleOnSubscribeCountChanged;
	}

	void HandleOnSubscribeCountChanged(int count)
	{
		// Every count change replays one direction of the tween, so repeated counts on the same
		// side call Play or PlayReverse again.
		if(count >= 4)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	void Show()
	{
		Tween.Play();
	}

	void Hide()
	{
		Tween.PlayReverse();
	}
}
