/*
 * Reacts to button state messages by swapping between the enabled and disabled sprite names, and
 * plays an optional click sound at 0.8 volume.
 */
using UnityEngine;

public class UICustomButton : MonoBehaviour
{
	private UISprite Sprite;
	public string SpriteNameDisabled;
	public string SpriteNameEnabled;
	public AudioClip ClickSound;

	[SerializeField]
	private string LastState;

	private void Awake()
	{
		Sprite = GetComponent<UISprite>();
	}

	private void OnButtonStateSet(UIButtonColor.State state)
	{
		// With no disabled name set, the sprite is left unchanged; LastState is still recorded
		// either way.
		if (!string.IsNullOrEmpty(SpriteNameDisabled) && Sprite != null)
		{
			if (state == UIButtonColor.State.Disabled)
				Sprite.spriteName = SpriteNameDisabled;
			else
				Sprite.spriteName = SpriteNameEnabled;
		}
		LastState = state.ToString();
	}

	private void OnClick()
	{
		if (ClickSound != null)
		{
			NGUITools.PlaySound(ClickSound, 0.8f);
		}
	}
}
