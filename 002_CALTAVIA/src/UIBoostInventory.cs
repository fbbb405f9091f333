/*
 * Fills an inventory table each time the view is shown. Three letter items always come first,
 * followed by one entry per inventory item with a positive count whose definition is of the
 * Professional type. The table is also rebuilt when an inventory change takes a legend item from
 * zero to a positive count. The back action returns to the boost storage building's info view, or
 * hides this view if there is no such building.
 */
using UnityEngine;

public class UIBoostInventory : MonoBehaviour {
    public GameObject ItemEntryPrefab;
    public GameObject ProfessionalItemEntryPrefab;


    public UITable ItemTable;

    public UIView DetailView;
    public UILabel DetailLabel;

    void OnViewShow() {
        UpdateLegendaryItemList();
    }


    // Use this for initialization
    void Start() {
        GameApi.Instance.OnInventoryChange += HandleOnInventoryChange;
    }

    void OnDestroy() {
        GameApi.Instance.OnInventoryChange -= HandleOnInventoryChange;
    }

    void HandleOnInventoryChange(string key, int quantity, int oldQuantity) {
        ItemDefinition def = GameMetaData.FindItem(key);
        // Rebuilds only on the first copy of a legend item. For example, a change from 0 to 1
        // rebuilds, but 1 to 2 or 2 to 0 does not.
        if (def.IsLegend && quantity > oldQuantity && oldQuantity == 0) {
            UpdateLegendaryItemList();
        }
    }

    bool LegendaryFilter(ItemDefinition definition) {
        if (definition.ItemType == ItemTypes.Professional) {
            return true;
        }
        return false;
    }

    public void GoBackToBuildingInfo() {
        var boostStorageBuilding = GameApi.Instance.GetBuildingByKey("boost_storage");
        if (boostStorageBuilding != null) {
            UIViewManager.Instance.ShowBuildingInfoView(boostStorageBuilding);
        }
        else
            GetComponent<UIView>().Hide();
    }

    void UpdateLegendaryItemList() {
        ItemTable.ClearContent();
        // These three entries are added whatever the inventory holds.
        ItemTable.AddChildPrefab<UIInventoryItem>(ItemEntryPrefab).CurrentDefinition = GameMetaData.FindItem("letter_bronze");
        ItemTable.AddChildPrefab<UIInventoryItem>(ItemEntryPrefab).CurrentDefinition = GameMetaData.FindItem("letter_silver");
        ItemTable.AddChildPrefab<UIInventoryItem>(ItemEntryPrefab).CurrentDefinition = GameMetaData.FindItem("letter_gold");
        foreach (var kv in GameApi.Instance.Inventory) {
            if (kv.Value > 0) {
                ItemDefinition def = GameMetaData.FindItem(kv.Key);
                // Inventory keys with no definition are logged and skipped, so the rest of the
                // list still builds.
                if (def == null) {
                    DisableLogging.Logger.LogError(kv.Key + " not found!!");
                    continue;
                }
                if (LegendaryFilter(def)) {
                    UIInventoryItem itemEntry = ItemTable.AddChildPrefab<UIInventoryItem>(ProfessionalItemEntryPrefab);
                    itemEntry.CurrentDefinition = def;
                }
            }
        }
        ItemTable.DelayedReposition();

    }
}
