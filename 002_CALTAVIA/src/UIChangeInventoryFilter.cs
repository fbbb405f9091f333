using UnityEngine;

/// <summary>
/// Tab button that sets its Mode as the filter on the parent inventory list. Each frame it shows
/// the active sprite while that list's filter equals Mode.
/// </summary>
public class UIChangeInventoryFilter : MonoBehaviour {
    public ItemInventoryMode Mode;

    UISprite Sprite;
    UIUserInventoryList Inventory;

	void Start () {
        Inventory = GetComponentInParent<UIUserInventoryList>();
        Sprite = GetComponent<UISprite>();
	}

    public void ApplyMode() {
        Inventory.SetFilter(Mode);
    }

    void Update() {
        if(Inventory.FilterMode == Mode && Inventory.FilterMode != null) {
            Sprite.spriteName = "ui_tab_active";
        }else {
            Sprite.spriteName = "INACTIVE";
        }
    }
}
