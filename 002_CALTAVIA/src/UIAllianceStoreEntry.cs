/*
 * Shows one alliance store item and keeps its buy, restock and use buttons in step with store,
 * inventory and loyalty events. Initialize must be called once after creation: it subscribes to
 * those events and to UIAllianceStore.OnModeChanged, loads the item definition by key and sets
 * labels and button states. OnDestroy removes the same four subscriptions. Buying for oneself
 * spends loyalty and restocking spends the alliance's store coins, and both are compared against
 * the item's AllianceCreditsCost.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAllianceStoreEntry : MonoBehaviour {

    public UIButton BuySelfButton;
    public UIButton BuyAllianceButton;
    public UIButton UseItemButton;
    public UILabel CostSelfLabel;
    public UILabel CostAllianceLabel;
    public UILabel UseItemButtonLabel;
    public UILabel NameLabel;
    public UILabel DescriptionLabel;
    public UILabel Count;
    public UILabel OwnCount;
    public UISprite Sprite;
    private ItemDefinition CurrentDefinition;
    private bool ShowStockBuyButton;
    int AllianceCount;
    int StoreCoins;

    void Start()
    {
    }

    public void Initialize(string itemKey, int count)
    {
        GameApi.Instance.OnAllianceStoreData += this.OnAllianceStoreData;
        GameApi.Instance.OnInventoryChange += this.OnInventoryChange;
        GameApi.Instance.OnLoyaltyChange += this.OnLoyaltyChange;
        UIAllianceStore.OnModeChanged += OnModeChanged;

        // When the store creates rows, it has already copied the triggering reply's coins into the
        // static value. Later replies update this copy in OnAllianceStoreData.
        StoreCoins = UIAllianceStore.StoreCoins;

        // The definition is used without a null check, so itemKey must exist in the metadata.
        CurrentDefinition = GameMetaData.FindItem(itemKey);

        Sprite.spriteName = this.CurrentDefinition.SpriteName;
        NameLabel.text = this.CurrentDefinition.DisplayName;
        DescriptionLabel.text = this.CurrentDefinition.Description;

        AllianceCount = count;
        // A count of -1 means unlimited stock. The restock button is then hidden, and
        // ShowStockBuyButton stays false so mode changes never bring it back.
        if(count != -1)
        {
            Count.text = GarnetecLocalization.GetFormattedValue("ui.syndicate_store_itemcount", count);
            BuyAllianceButton.isEnabled = true;
            ShowStockBuyButton = true;
        } else {
            Count.text = GarnetecLocalization.GetFormattedValue("ui.syndicate_store_unlimited");
            BuyAllianceButton.isEnabled = false;
            BuyAllianceButton.gameObject.SetActive(false);
            ShowStockBuyButton = false;
        }
        UpdateBuySelfButton();
        UpdateBuyAllianceButton();

        if(this.CurrentDefinition.UsageType == ItemUseTypes.ImmediateUserAction){
            UseItemButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_use");
            UseItemButton.isEnabled = true;
        } else {
            UseItemButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_count");
            UseItemButton.isEnabled = false;
        }

        CostSelfLabel.text = NumberFormatter.Currency(this.CurrentDefinition.AllianceCreditsCost);
        CostAllianceLabel.text = NumberFormatter.Currency(this.CurrentDefinition.AllianceCreditsCost);

        // Runs after the usage-type branch and sets the use button from the owned count, so an
        // item with zero copies ends disabled whatever its usage type.
        UpdateOwnCount(UseItemButton.isEnabled);
    }

    void OnModeChanged (bool isRestockMode)
    {
        // The restock button appears only in restock mode and only for limited-stock items. The
        // buy and use buttons appear only in store mode.
        if(ShowStockBuyButton){
            BuyAllianceButton.gameObject.SetActive(isRestockMode);
        }
        BuySelfButton.gameObject.SetActive(!isRestockMode);
        UseItemButton.gameObject.SetActive(!isRestockMode);
    }
    
    void UpdateOwnCount(bool showText)
    {
        int count = GameApi.Instance.GetInventoryItemCount(this.CurrentDefinition.Key);
        OwnCount.text = count.ToString();
        // The use button is enabled only while at least one copy is owned; for example, a count of
        // 0 disables it.
        if(count <= 0)
        {
            UseItemButton.isEnabled = false;
        } else {
            UseItemButton.isEnabled = true;
        }
    }
    
    void OnInventoryChange(string key, int quantity, int oldQuantity)
    {
        if(key == this.CurrentDefinition.Key)
        {
           UpdateOwnCount(UseItemButton.isEnabled);
        }
    }
    void OnAllianceStoreData(int coins, Dictionary<string, int> items)
    {
        // items must contain this entry's key, because the dictionary indexer throws when the key
        // is absent.
        int count = items[this.CurrentDefinition.Key];
        StoreCoins = coins;
        if(count != -1)
        {
            Count.text = GarnetecLocalization.GetFormattedValue("ui.syndicate_store_itemcount", count);
        } else {
            Count.text = GarnetecLocalization.GetFormattedValue("ui.syndicate_store_unlimited");
        }
        AllianceCount = count;

        UpdateBuySelfButton();
        UpdateBuyAllianceButton();
    }
    
    void OnLoyaltyChange(string key, int newValue, int oldValue)
    {
        UpdateBuySelfButton();
    }
    
    void UpdateBuySelfButton()
    {
        // Self purchase is blocked when stock is exactly 0 or when loyalty is below cost, while -1
        // (unlimited) passes the stock check. For example, cost 50 with loyalty 40 disables the
        // button.
        if(AllianceCount == 0 || GameApi.Instance.Loyalty < this.CurrentDefinition.AllianceCreditsCost)
        {
            BuySelfButton.isEnabled = false;
        } else {
            BuySelfButton.isEnabled = true;
        }
    }
    
    void UpdateBuyAllianceButton()
    {
        // Uses the coins cached from the latest reply. For example, 120 coins against a cost of
        // 150 disables restocking.
        if(StoreCoins < CurrentDefinition.AllianceCreditsCost)
        {
            BuyAllianceButton.isEnabled = false;
        } else {
            BuyAllianceButton.isEnabled = true;
        }
    }
    
    public void BuyAlliance()
    {
        // Restocks one unit when the shared store coins cover the cost. Otherwise it shows an info
        // modal with the not-enough-coins text key.
        if(UIAllianceStore.StoreCoins >= this.CurrentDefinition.AllianceCreditsCost)
        {
            GameApi.Instance.RestockAllianceStore(this.CurrentDefinition.Key, 1);
        } else {
            UIViewManager.Instance.ShowModal("INFO", "ui.not_enough_coins_body", true, null, NGUIText.Alignment.Center);
        }
    }
    
    public void BuySelf()
    {
        // Buys one unit for the player when loyalty covers the cost. Otherwise it shows the
        // not-enough-loyalty modal.
        if(GameApi.Instance.Loyalty >= this.CurrentDefinition.AllianceCreditsCost)
        {
            GameApi.Instance.BuyAllianceStore(this.CurrentDefinition.Key, 1);
        } else {
            UIViewManager.Instance.ShowModal("INFO", "ui.not_enough_loyalty_body", true, null, NGUIText.Alignment.Center);
        }
    }
    
    public void UseItem()
    {
        // Use is delegated to the inventory list instance, which receives this item's definition.
        UIUserInventoryList.Instance.InvokeUseItem(this.CurrentDefinition);
    }
    
    void OnDestroy()
    {
        GameApi.Instance.OnAllianceStoreData -= this.OnAllianceStoreData;
        GameApi.Instance.OnInventoryChange -= this.OnInventoryChange;
        GameApi.Instance.OnLoyaltyChange -= this.OnLoyaltyChange;
        UIAllianceStore.OnModeChanged -= OnModeChanged;
    }
}
