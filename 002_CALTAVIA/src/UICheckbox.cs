/*
 * A clickable checkbox that swaps its sprite between checked and unchecked and raises events on
 * each change. If Key is set, Start restores the state from ClientPlatform storage, treating a
 * missing value as checked, and each click saves the new state as 1 or 0. OnValueChanged fires on
 * every change, whether from code or a click; OnValueChangedByInput fires only for clicks, after
 * the state is saved.
 */
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void HandleValueChanged(bool isChecked);

	private const string SpriteNameUnchecked = "checkbox_unchecked_alt";

	private const string SpriteNameChecked = "checkbox_checked";

	private bool _Checked;

	private UISprite Sprite;

	public AudioClip SoundClicked;

	public string Key;

	public bool IsChecked
	{
		get
		{
			return _Checked;
		}
		// Setting the value always goes through SetChecked or SetUnchecked, so OnValueChanged
		// fires even when the value does not change.
		set
		{
			if (value)
			{
				SetChecked();
			}
			else
			{
				SetUnchecked();
			}
		}
	}

	public event HandleValueChanged OnValueChanged;

	public event HandleValueChanged OnValueChangedByInput;

	private void Awake()
	{
		Sprite = GetComponent<UISprite>();
	}

	private void Start()
	{
		if (!string.IsNullOrEmpty(Key))
		{
			// A stored value is read with a default of 1, so a box with no saved setting starts
			// checked.
			IsChecked = ClientPlatform.StorageGet(Key, 1) == 1;
		}
	}

	public void SetChecked()
	{
		_Checked = true;
		if (this.OnValueChanged != null)
		{
			this.OnValueChanged(_Checked);
		}
		// The sprite is updated after the listeners run, so a listener that reads the sprite still
		// sees the old one.
		Sprite.spriteName = "checkbox_checked";
	}

	public void SetUnchecked()
	{
		_Checked = false;
		if (this.OnValueChanged != null)
		{
			this.OnValueChanged(_Checked);
		}
		Sprite.spriteName = "checkbox_unchecked_alt";
	}

	public void ClickTriggered()
	{
		if (SoundClicked != null)
		{
			NGUITools.PlaySound(SoundClicked, 0.8f);
		}
		// The toggle fires OnValueChanged, then the state is saved, and only then do input
		// listeners hear of it.
		IsChecked = !IsChecked;
		if (!string.IsNullOrEmpty(Key))
		{
			ClientPlatform.StorageSet(Key, IsChecked ? 1 : 0);
		}
		if (this.OnValueChangedByInput != null)
		{
			this.OnValueChangedByInput(IsChecked);
		}
	}
}
