/*
 * Button pair for finishing a slot with either an item or gold. Initialize reads the definition of
 * the item named by ItemName for its gold cost and icon. RefreshView then shows the item button
 * when the inventory holds at least one of that item, and the gold button otherwise. Inventory
 * change events for the same key refresh the view until the object is destroyed.
 */
using CALTAVIA.Network.Messages;
using UnityEngine;
using DisableLogging;

/// <summary>
/// Handles the button you can press on a finished slot, which uses either items or gold depending on your inventory.
/// </summary>
public class UIDynamicPremiumButton : MonoBehaviour
{
    public string ItemName;
    private int PremiumCost;

    public GameObject ButtonCredits;
    public GameObject ButtonItem;

    public UILabel PremiumCostLabel;
    public UILabel ItemCountLabel;

    public bool CloseParentAfterConfirmation;

    void Start()
    {
        GameApi.Instance.OnInventoryChange += OnInventoryChange;
        Initialize();
    }

    private void Initialize()
    {
        // ItemName must name a known item, because the definition's fields are read directly.
        ItemDefinition item = GameMetaData.FindItem(ItemName);
        PremiumCost = item.PremiumCost;
        ButtonItem.transform.Find("Icon").GetComponent<UISprite>().spriteName = item.SpriteName;

        PremiumCostLabel.text = GarnetecLocalization.GetFormattedValue("ui.use_gold", PremiumCost);
        RefreshView();
    }

    void OnDestroy()
    {
        GameApi.Instance.OnInventoryChange -= OnInventoryChange;
    }

    private void OnInventoryChange(string key, int quantity, int oldQuantity)
    {
        // Changes to other items are ignored.
        if (key == ItemName)
        {
            RefreshView();
        }
    }

    private void RefreshView()
    {
        var itemcount = GameApi.Instance.GetInventoryItemCount(ItemName);
        if (itemcount > 0)
        {
            ButtonCredits.SetActive(false);
            ButtonItem.SetActive(true);
        }
        else
        {
            ButtonCredits.SetActive(true);
            ButtonItem.SetActive(false);
        }
        // The count label is updated even at zero, while the gold button is the one shown.
        ItemCountLabel.text = GarnetecLocalization.GetFormattedValue("ui.use_item", itemcount);
    }

    public void ItemUsed()
    {
        Logger.Log("ReceivedItemUsed");
    }
}
