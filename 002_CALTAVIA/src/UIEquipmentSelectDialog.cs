/*
 * Equipment detail dialog for one vehicle slot, with two modes. SetItem shows the installed item
 * with remove, replace and boost controls, while SetItemReplace shows a candidate next to the
 * installed item for confirmation. Boost state is read from the vehicle that ParentView names, and
 * CheckBoosted polls it to keep the countdown and boosted bonus values current.
 */
using UnityEngine;
using System;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
public class UIEquipmentSelectDialog : UIEquipmentBaseDialog
{
    public UIEquipmentBoostDialog BoostDialog;
    public GameObject ReplaceButton;
    public GameObject RemoveButton;
    public GameObject ConfirmButton;
    public GameObject CurrentInfo;
    public GameObject BoostButton;
    public GameObject BoostCost;
    public UIVehicleEquipmentView ParentView;
    public int SlotIndex;

    public UILabel CurrentNameLabel;
    public UILabel CurrentLevelLabel;
    public UILabel CurrentQualityLabel;
    public UILabel BoostedLabel;
    public UILabel BoostCostLabel;
    public UILabel[] CurrentBonusLabels;

	/// <summary>
	/// True after SetItemReplace. It suppresses the boost countdown and changes what the replace
	/// action does.
	/// </summary>
	bool ReplaceMode;
	/// <summary>
	/// The boost state last applied to the bonus labels, so CheckBoosted refills them (at 1.5 times
	/// the value when boosted) only when the state flips.
	/// </summary>
	bool WasBoosted;
	
	public override void SetItem(string key)
	{
		base.SetItem(key);
		ReplaceMode = false;
		ReplaceButton.SetActive(true);
		RemoveButton.SetActive(true);
		BoostCost.SetActive(true);
        BoostButton.SetActive(true);
		BoostedLabel.gameObject.SetActive(true);
		
		int available = GameApi.Instance.EquipmentPoints;
		// The cost is looked up from display argument 2 (which the labels treat as quality) and
		// argument 0 (which they treat as level).
		int needed = GameApi.Instance.GetEquipmentBoostPoints(Convert.ToInt32(CurrentItem.DisplayNameArgs[2]), Convert.ToInt32(CurrentItem.DisplayNameArgs[0]));
		// When points fall short, the available amount is wrapped in the first color tag; for
		// example, 300 available and 500 needed gives "[af1c08]300[-] / 500".
		BoostCostLabel.text = string.Format("[{0}]{1}[-] / {2}", available < needed ? "af1c08" : "ffffff", NumberFormatter.Currency(available), NumberFormatter.Currency(needed));
		
		ConfirmButton.SetActive(false);
		CurrentInfo.SetActive(false);
		
		// Reset so that a boosted slot counts as a change on the first check and gets its bonus
		// labels refilled.
		WasBoosted = false;
		CheckBoosted();		
	}
	
	public void SetItemReplace(string key, string currentKey)
	{
		base.SetItem(key);
		ReplaceMode = true;
		ReplaceButton.SetActive(false);
		RemoveButton.SetActive(false);
		BoostCost.SetActive(false);
		BoostButton.SetActive(false);
		BoostedLabel.gameObject.SetActive(false);
		
		ConfirmButton.SetActive(true);
		
		if (string.IsNullOrEmpty(currentKey)) {
			CurrentInfo.SetActive(false);
		} else {
			CurrentInfo.SetActive(true);
			ItemDefinition def = GameMetaData.FindItem(currentKey);
			CurrentNameLabel.text = def.DisplayName;
			CurrentNameLabel.color = QualityColors[Convert.ToInt32(def.DisplayNameArgs[2])];
			CurrentQualityLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.quality_" + def.DisplayNameArgs[2]);
			CurrentLevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.level", def.DisplayNameArgs[0] + " / 10");
			FillBonus(def, CurrentBonusLabels);
		}
	}

	public bool CheckBoosted()
	{
		bool boosted = false;
		if (IsInvoking("CheckBoosted")) {
			CancelInvoke("CheckBoosted");
		}
		GameApi api = GameApi.Instance;
		BuildingInstance instance = api.GetAllVehicles().Find((BuildingInstance b) => b != null && b.Id == ParentView.VehicleId);
		if (instance != null) {
			long endTime = instance.GetBoosted(SlotIndex);
			long now = api.GetServerTime();
			if (!ReplaceMode && endTime > now) {
				// Remaining time is in whole seconds by integer division; for example, 4500 ms
				// left shows 4.
				BoostedLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.nfo_boosted", (endTime - now) / 1000);
				// Polls every half second while the boost lasts; once it ends, no further call is
				// scheduled.
				Invoke("CheckBoosted", 0.5f);
				boosted = true;
			} else {
				BoostedLabel.text = string.Empty;
			}
		}
		if (boosted != WasBoosted) {
			FillBonus(CurrentItem, InfoBonusLabels, boosted ? 1.5f : 1);
			foreach (UILabel label in InfoBonusLabels) {
				label.color = boosted ? ParentView.BoostedColor : ParentView.DefaultColor;
			}
			WasBoosted = boosted;
		}
		return boosted;
	}
	
	/// <summary>
	/// Does the same vehicle lookup as CheckBoosted but touches no labels or timers and ignores
	/// ReplaceMode. It decides whether to ask for confirmation before remove or replace.
	/// </summary>
	bool IsBoosted()
	{
		bool result = false;
		GameApi api = GameApi.Instance;
		long now = api.GetServerTime();
		BuildingInstance instance = api.GetAllVehicles().Find((BuildingInstance b) => b != null && b.Id == ParentView.VehicleId);
		if (instance != null) {
			result = instance.GetBoosted(SlotIndex) > now;
		}
		return result;
	}

	public void OnRemoveButtonClick()
	{
		System.Action<bool> proceed = (ok) => {
			if (ok) {
				ParentView.RemoveEquipment(SlotIndex);
				GetComponent<UIView>().Hide();
			}
		};
		if (IsBoosted()) {
			UIViewManager.Instance.ShowModalConfirmation("ui.equipment.select_button_remove", "ui.equipment.select_confirm_remove", proceed, true);
		} else {
			proceed(true);
		}
	}
	
	public void OnReplaceButtonClick()
	{
		if (ReplaceMode) {
			if (IsBoosted()) {
				UIViewManager.Instance.ShowModalConfirmation("ui.equipment.select_button_replace", "ui.equipment.select_confirm_replace", (ok) => {
					if (ok) {
						ParentView.ReplaceEquipment(SlotIndex, CurrentItem.Key);
						GetComponent<UIView>().Hide();
					}
				}, true);
			} else {
				ParentView.ReplaceEquipment(SlotIndex, CurrentItem.Key);
				GetComponent<UIView>().Hide();
			}
		} else {
			ParentView.OnSlotClicked(SlotIndex, true);
			GetComponent<UIView>().Hide();
		}
	}
	
	public void OnBoostButtonClick()
	{
        // Click-time values are copied to locals so the callbacks use them even if the dialog's
        // fields change before the server answers.
        ItemDefinition item = CurrentItem;
		UIView view = GetComponent<UIView>();
		long vehicleId = ParentView.VehicleId;
		  
		int slotIndex = SlotIndex;
		System.Action<UIEquipmentBoostDialog.ConfirmType> proceed = delegate(UIEquipmentBoostDialog.ConfirmType result) {
			// The flag tells the server to pay with credits; the view is hidden only when the
			// request succeeds.
			GameApi.Instance.BoostEquipment(vehicleId, slotIndex, result == UIEquipmentBoostDialog.ConfirmType.CONFIRM_CREDITS)
			.watch().OnFinished += delegate(bool success) {
				if (success) {
					UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.equipment.feedback_boosted", item.DisplayName));
					view.Hide();
				}
			};
		};
		
		// CONFIRM boosts directly, CONFIRM_CREDITS first checks that enough credits are held, and
		// any other result does nothing.
		BoostDialog.ShowForItem(item, delegate(UIEquipmentBoostDialog.ConfirmType result, int credits) {
			if (result == UIEquipmentBoostDialog.ConfirmType.CONFIRM) {
				proceed(result);
			} else if (result == UIEquipmentBoostDialog.ConfirmType.CONFIRM_CREDITS) {
				UIViewManager.Instance.PrecheckGoldQuantity(credits, delegate(bool enoughCredits) {
					if (enoughCredits)
					{
						proceed(result);
					}
				}, false);
			}
		});
	}
}
