using UnityEngine;

/// <summary>
/// Shows an item with what upgrading it costs in equipment points and time. An upgrade needs two
/// copies below level 10; when the points fall short it is paid with credits.
/// </summary>
public class UIEquipmentUpgradeDialog : UIEquipmentBaseDialog
{
    public UILabel      CostsLabel;
    public UILabel      DurationLabel;
    public UILabel      CreditsLabel;

    public GameObject   UpgradeButton;
    public GameObject   CreditsButton;

    int                 CreditsValue;

    public override void SetItem(string key)
    {
        base.SetItem(key);

        GameApi api = GameApi.Instance;
        // Cost and duration depend on quality (arg 2) and level (arg 0).
        int quality = CurrentItem.DisplayNameArgs[2];
        int level = CurrentItem.DisplayNameArgs[0];
        int needed = api.GetEquipmentUpgradeCost(quality, level);
        bool canAfford = needed <= api.EquipmentPoints;
        bool canUpgrade = UIWorkshopView.CouldUpgrade(new UIWorkshopView.ItemWithQuantity(CurrentItem, api.GetInventoryItemCount(key)));

        CostsLabel.text = string.Format("[{0}]{1}[-] / {2}", canAfford ? "ffffff" : "af1c08", NumberFormatter.Currency(api.EquipmentPoints), NumberFormatter.Currency(needed));
        DurationLabel.text = NumberFormatter.Duration(api.GetEquipmentUpgradeSeconds(quality, level));
        CreditsLabel.text = NumberFormatter.Currency(CreditsValue = canAfford ? 0 : api.GetCreditsForEqPoints(needed));

        UpgradeButton.SetActive(canUpgrade && canAfford);
        CreditsButton.SetActive(canUpgrade && !canAfford);
    }

    public void OnUpgradeButton()
    {
        Upgrade(false);
    }

    public void OnCreditsButton()
    {
        UIViewManager.Instance.PrecheckGoldQuantity(CreditsValue, delegate(bool ok)
        {
            if (ok)
                Upgrade(true);
        });
    }

    void Upgrade(bool useCredits)
    {
        UIView view = GetComponent<UIView>();
        UIViewManager.Instance.WatchRequest(GameApi.Instance.UpgradeEquipment(CurrentItem.Key, useCredits)).OnFinished += delegate(bool success)
        {
            if (success)
                view.Hide();
        };
    }
}
