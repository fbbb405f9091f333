using UnityEngine;

/// <summary>
/// Keeps one tab highlighted. The static ActiveButton tracks the current tab, and SetActive resets
/// the previous tab's sprite to the transparent default before showing SpriteNameActive.
/// </summary>
public class UIChangeAllianceStoreMode : MonoBehaviour {
	public static UIChangeAllianceStoreMode ActiveButton;

	public UISprite Sprite;
    public string SpriteNameActive;
    public bool ActiveOnStart;

    const string SpriteNameDefault = "transparent";
    const string SpireNameActive = "ui_tab_active";
	void Start() {
		if(ActiveOnStart)
			SetActive();
	}

	public void SetActive() {
		if(ActiveButton != this && ActiveButton != null) {
			ActiveButton.SetInactive();
		}

		ActiveButton = this;

        Sprite.spriteName = SpriteNameActive;
    }

	public void SetInactive() {
        Sprite.spriteName = SpriteNameDefault;
    }
}
