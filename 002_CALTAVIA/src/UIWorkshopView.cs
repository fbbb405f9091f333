/*
 * Shows the player's equipment in a grid list with three tabs: index 1 is upgrade, with an
 * optional upgradeable-only filter, and index 2 is recycle. ListData mirrors inventory entries
 * whose key starts with "eq_" and is kept in step by OnInventoryChange. RecordsUpdated derives the
 * sorted, filtered _ListData that UpdateCell slices into rows of Columns items. RecycleMe is
 * non-null only on the recycle tab, and OnRecycleMeModified turns it into a point total and button
 * states. GameApi events are subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public class UIWorkshopView : MonoBehaviour, FFListViewDataSource {

	// Inspector properties.
	public UILabel EqPointsLabel;
	public UITaskWidget TaskWidget;
	public GameObject RecycleSection;
	public GameObject FilterSection;
	public UILabel NormalPriceLabel;
	public UILabel CreditsPriceLabel;
	public UILabel ReceiveResetLabel;
	public UILabel RecycleButtonLabel;
	public UILabel FilterButtonLabel;
	public UIButton ReceiveButton;
	public UIButton ReceiveCreditsButton;
	public UIButton RecycleButton;
	public UIButton RecycleResetButton;
	public UITabManager TabManager;
	public UIEquipmentFilter EquipmentFilter;


	// Private properties.
	private Dictionary<string, int> RecycleMe;
	/// <summary>
	/// RecycleSum and RecycleCount are cached by OnRecycleMeModified for the confirmation text.
	/// </summary>
	private long RecycleSum;
	private long RecycleCount;

	// Inspector properties for FFListViewDataSoure
	public int EquipmentCellHeight;
	public int Columns;
	public bool ShowOnlyUpgradeable;
	public FFListView ListView;
	public GameObject EquipmentCellPrefab;

	// Other private properties for FFListView.
	private List<ItemWithQuantity> ListData;
	/// <summary>
	/// _ListData is the derived list the list view displays, rebuilt on every RecordsUpdated, while
	/// ListData holds every equipment entry unfiltered.
	/// </summary>
	private List<ItemWithQuantity> _ListData;
	public class ItemWithQuantity
	{
		public ItemDefinition Key;
		public int Value;
		public ItemWithQuantity(ItemDefinition key, int value)
		{
			Key = key;
			Value = value;
		}
	}


	/// <summary>
	/// Orders by DisplayNameArgs[2] descending, then raw display name ascending, then
	/// DisplayNameArgs[0] descending, then SortIndex ascending.
	/// </summary>
	Comparison<ItemWithQuantity> SortInventoryItems = delegate(ItemWithQuantity a, ItemWithQuantity b){
		int d = b.Key.DisplayNameArgs[2]-a.Key.DisplayNameArgs[2];
		if(d==0)
			d= a.Key.RawDisplayName.CompareTo(b.Key.RawDisplayName);
		if(d==0)
			d = b.Key.DisplayNameArgs[0]-a.Key.DisplayNameArgs[0];
		if(d==0)
			d = a.Key.SortIndex-b.Key.SortIndex;
		return d;
	};
	/// <summary>
	/// Same order as SortInventoryItems without the name step, so items with equal [2] are ordered
	/// by [0] descending, then SortIndex.
	/// </summary>
	Comparison<ItemWithQuantity> SortUpgradeableItems = delegate(ItemWithQuantity a, ItemWithQuantity b){
		int d = b.Key.DisplayNameArgs[2]-a.Key.DisplayNameArgs[2];
		if(d==0)
			d = b.Key.DisplayNameArgs[0]-a.Key.DisplayNameArgs[0];
		if(d==0)
			d = a.Key.SortIndex-b.Key.SortIndex;
		return d;
	};


	void Start()
	{
		RecycleSection.SetActive(TabManager.ActiveTabIndex == 2);
		if (FilterSection != null)
		{
			FilterSection.SetActive(TabManager.ActiveTabIndex == 1);
		}
		else
		{
			Debug.LogError("UIWorkshopView - please set FilterSection and FilterButtonLabel !");
		}
		if (EquipmentFilter != null)
		{
			EquipmentFilter.gameObject.SetActive(TabManager.ActiveTabIndex > 0);
			// A filter change rebuilds the list without signalling a filter change to the list
			// view.
			EquipmentFilter.OnFilterSlotChanged += delegate(EquipmentSlotType type, bool enabled) { RecordsUpdated(false); };
			EquipmentFilter.OnFilterQualityChanged += delegate(int quality, bool enabled) { RecordsUpdated(false); };
		}
		
		InitList();
		EqPointsLabel.text = NumberFormatter.Currency(GameApi.Instance.EquipmentPoints);
		NormalPriceLabel.text = NumberFormatter.Currency(GameApi.Instance.EquipmentRetrieveCost);
		CreditsPriceLabel.text = NumberFormatter.Currency(GameApi.Instance.EquipmentRetrieveCredits);
		// Receiving with points is allowed only when the points cover the current retrieve cost.
		ReceiveButton.isEnabled = (GameApi.Instance.EquipmentPoints >= GameApi.Instance.EquipmentRetrieveCost);
		GameApi.Instance.OnEquipmentPropertyChange += OnEquipmentPropertyChange;
		GameApi.Instance.OnInventoryChange += OnInventoryChange;
		ShowOnlyUpgradeable = false;
		FilterButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.filter_upgradeable");
		
		// Refreshes the reset countdown immediately and then every half second.
		InvokeRepeating("UpdateReceiveResetLabel", 0, 0.5f);
	}

	void OnDestroy()
	{
		GameApi.Instance.OnEquipmentPropertyChange -= OnEquipmentPropertyChange;
		GameApi.Instance.OnInventoryChange -= OnInventoryChange;
	}

	void OnEquipmentPropertyChange(string key, int newValue, int oldValue)
	{
		// "Points" refreshes the balance, and "Count" refreshes the price. Both recheck the
		// receive button because either side of the comparison may have moved.
		if (key == "Points")
		{
			EqPointsLabel.text = NumberFormatter.Currency(newValue);
			ReceiveButton.isEnabled = (GameApi.Instance.EquipmentPoints >= GameApi.Instance.EquipmentRetrieveCost);
		}
		else if (key == "Count")
		{
			NormalPriceLabel.text = NumberFormatter.Currency(GameApi.Instance.EquipmentRetrieveCost);
			ReceiveButton.isEnabled = (GameApi.Instance.EquipmentPoints >= GameApi.Instance.EquipmentRetrieveCost);
		}
	}
	
	void UpdateReceiveResetLabel()
	{
		
		int secondsToReset = GameApi.Instance.EquipmentRetrieveResetSeconds;
		// The label is visible only while a positive reset time remains, and SetActive is called
		// only when the state changes.
		if (secondsToReset > 0)
		{
			if (!ReceiveResetLabel.gameObject.activeSelf)
			{
				ReceiveResetLabel.gameObject.SetActive(true);
			}
			ReceiveResetLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.receive_reset", secondsToReset);
		}
		else
		{
			if (ReceiveResetLabel.gameObject.activeSelf)
			{
				ReceiveResetLabel.gameObject.SetActive(false);
			}
		}
	}
	
	public void OnReceiveButton()
	{
		UIViewManager.Instance.WatchRequest(GameApi.Instance.ReceiveEquipment(false));
	}

	public void OnReceiveCreditsButton()
	{
		// The credits request is sent only if the gold precheck reports ok.
		UIViewManager.Instance.PrecheckGoldQuantity(GameApi.Instance.EquipmentRetrieveCredits, delegate(bool ok)
		{
			if (ok)
				UIViewManager.Instance.WatchRequest(GameApi.Instance.ReceiveEquipment(true));
		});
	}
	
	public static bool CouldUpgrade(ItemWithQuantity item)
	{
		// Needs at least two copies and DisplayNameArgs[0] below 10. For example, 3 copies at 9
		// qualify, but 3 copies at 10 do not.
		return (item.Value >= 2 && item.Key.DisplayNameArgs[0] < 10);
	}

	public void ToggleFilter()
	{
		ShowOnlyUpgradeable = !ShowOnlyUpgradeable;
		if (ShowOnlyUpgradeable)
		{
			FilterButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.filter_all");
		}
		else
		{
			FilterButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.filter_upgradeable");
		}
		RecordsUpdated(false);
	}

	void InitList()
	{
		ListData = new List<ItemWithQuantity>();
		foreach (var item in GameApi.Instance.Inventory)
		{
			// Only equipment keys with a positive quantity enter the list.
			if (item.Value > 0 && item.Key.StartsWith("eq_"))
				ListData.Add(new ItemWithQuantity(GameMetaData.FindItem(item.Key), item.Value));
		}
		// DataSource is set before RecordsUpdated so the list view can query this object when told
		// to refresh.
		ListView.DataSource = this;
		RecordsUpdated(false);
	}

	public void OnTabDidShowContent(string id)
	{
		if (TabManager.ActiveTabIndex == 2)
		{
			// Recycle tab
			RecycleSection.SetActive(true);
			if (FilterSection != null)
			{
				FilterSection.SetActive(false);
			}
			// Entering the recycle tab starts an empty selection, and recomputing gives zero
			// points with both recycle buttons disabled.
			RecycleMe = new Dictionary<string, int>();
			OnRecycleMeModified();
		}
		else
		{
			// Upgrade tab
			if (FilterSection != null)
			{
				FilterSection.SetActive(TabManager.ActiveTabIndex == 1);
			}
			RecycleSection.SetActive(false);
			// Leaving the recycle tab drops the selection, which switches taps back to the upgrade
			// dialog.
			RecycleMe = null;
		}

		if (EquipmentFilter != null)
		{
			EquipmentFilter.gameObject.SetActive(TabManager.ActiveTabIndex > 0);
		}
		
		// Only the "WorkshopCreate" content id rebuilds the list here.
		if (id == "WorkshopCreate")
			RecordsUpdated(false);
	}

	private void OnInventoryChange(string key, int quantity, int oldQuantity)
	{
		if (key.StartsWith("eq_"))
		{
			if (RecycleMe != null)
			{
				int lImp = 0;
				if (RecycleMe.TryGetValue(key, out lImp))
				{
					// Keeps a selection from exceeding the new stock. For example, 3 selected with
					// the quantity now 1 becomes 1.
					RecycleMe[key] = Math.Min(lImp, quantity);
				}
				OnRecycleMeModified();
			}
			// An old quantity of 0 means a new entry, a new quantity of 0 removes it, and anything
			// else updates the stored count in place.
			if (oldQuantity == 0)
			{
				ListData.Add(new ItemWithQuantity(GameMetaData.FindItem(key), quantity));
			}
			else if (quantity == 0)
			{
				// delete item
				int index = ListData.FindIndex(delegate (ItemWithQuantity obj) { return obj.Key.Key == key; });
				if (index >= 0)
					ListData.RemoveAt(index);
			}
			else
			{
				// item changed
				ItemWithQuantity data = ListData.Find(delegate (ItemWithQuantity obj) { return obj.Key.Key == key; });
				if (data != null)
					data.Value = quantity;
			}
			RecordsUpdated(true);
		}
	}

	public void OnEquipmentSelected(string key)
	{
		if (RecycleMe == null)
		{
			UIViewManager.Instance.ShowEquipmentUpgradeDialog(key);
		}
		else
		{
			// Recycle tab
			int lCount = 0;
			// A missing key reads as 0. Each tap adds one until the owned count is reached, then
			// wraps to 0; with 2 owned, taps go 0→1→2→0.
			RecycleMe.TryGetValue(key, out lCount);
			if (lCount >= GameApi.Instance.GetInventoryItemCount(key))
				lCount = 0;
			else
				lCount++;
			RecycleMe[key] = lCount;
			RecordsUpdated(true);
			OnRecycleMeModified();
		}
	}
	
	public void OnRecycleMeModified()
	{
		GameApi lAPI = GameApi.Instance;
		
		RecycleCount = 0;
		long lPointsSum = 0;
		if (RecycleMe != null)
		{
			foreach (var lRM in RecycleMe) 
			{
				// Zero or negative counts and items that are not Equipment add nothing.
				if (lRM.Value <= 0)
					continue;
				
				var lItemData = GameMetaData.FindItem(lRM.Key);
				if (lItemData == null || lItemData.Category != ItemInventoryCategory.Equipment)
					continue;
				
				// Per-item points depend on DisplayNameArgs[2] and [0] and are multiplied by the
				// selected count.
				lPointsSum += (lAPI.GetEquipmentRecyclingPoints(lItemData.DisplayNameArgs[2], lItemData.DisplayNameArgs[0])*lRM.Value);
				RecycleCount += lRM.Value;
			}
		}
		
		// The bonus multiplier is applied to the whole total before rounding up. For example, 105
		// × 1.1 = 115.5 becomes 116.
		lPointsSum = (long)Math.Ceiling(((float)lPointsSum) * lAPI.GetMultiplier(ModifierType.equipmentRecyclingBonus));
		
		RecycleButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.batch_recycle_button", NumberFormatter.Currency(lPointsSum));
		
		// The recycle and reset buttons are both enabled only when there is something to earn.
		if (lPointsSum > 0)
		{
			RecycleButton.isEnabled = true;
			RecycleResetButton.isEnabled = true;
		}
		else
		{
			RecycleButton.isEnabled = false;
			RecycleResetButton.isEnabled = false;
		}
		
		RecycleSum = lPointsSum;
	}
	
	public void OnRecycleButtonClicked()
	{
		if (RecycleMe == null || RecycleMe.Count <= 0)
			return;
		
		// The count is taken when the button is clicked, so the success message reports that
		// number even after the selection is cleared.
		long lCount = RecycleCount;
		UIViewManager.Instance.ShowModalConfirmation(
			GarnetecLocalization.GetFormattedValue("ui.equipment.recycle_title"),
			GarnetecLocalization.GetFormattedValue("ui.equipment.recycle_batch_body", lCount, RecycleSum), 
			delegate(bool ok) {
			if (!ok)
				return;
			// WatchRequest may return null, in which case no completion handler is attached. On
			// success the selection is reset.
			var lReq = UIViewManager.Instance.WatchRequest(GameApi.Instance.RecycleEquipment(RecycleMe));
			if (lReq != null)
			{
				lReq.OnFinished += delegate(bool success) {
					if (success)
					{
						UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.equipment.feedback_batch_recycled", lCount));			
						OnResetButtonClicked();
					}
				};
			}
		});
	}
	
	public void OnResetButtonClicked()
	{
		if (RecycleMe != null) 
		{
			// Clear keeps the dictionary non-null, so the view stays in recycle mode with nothing
			// selected.
			RecycleMe.Clear();
			OnRecycleMeModified();
			RecordsUpdated(false);
		}
	}
	
	private void RecordsUpdated(bool filterChanged)
	{
		// The upgradeable-only filter applies only on tab 1. FindAll always returns a new list, so
		// sorting never reorders ListData.
		if (TabManager.ActiveTabIndex == 1) // Upgrade tab
		{
			if (ShowOnlyUpgradeable)
			{
				_ListData = ListData.FindAll(delegate(ItemWithQuantity obj) { return CouldUpgrade(obj); } );
				_ListData.Sort(SortUpgradeableItems);
			}
			else
			{
				_ListData = ListData.FindAll(delegate(ItemWithQuantity obj) { return true; } );
				_ListData.Sort(SortInventoryItems);
			}
		}
		else
		{
			_ListData = ListData.FindAll(delegate(ItemWithQuantity obj) { return true; } );
			_ListData.Sort(SortInventoryItems);
		}

		if (EquipmentFilter != null)
		{
			// Slot and quality counts are tallied for every item reaching this step, including
			// those the filter then hides, so the filter can show totals per option.
			Dictionary<EquipmentSlotType, int> byType = new Dictionary<EquipmentSlotType, int>();
			Dictionary<int, int> byQuality = new Dictionary<int, int>();
			_ListData = _ListData.FindAll(delegate(ItemWithQuantity obj) {
				// DisplayNameArgs[1] is read as the slot type and [2] as the quality.
				EquipmentSlotType type = (EquipmentSlotType) Convert.ToInt32(obj.Key.DisplayNameArgs[1]);
				int quality = Convert.ToInt32(obj.Key.DisplayNameArgs[2]);
				int count = 0;
				byType.TryGetValue(type, out count);
				byType[type] = count + 1;
				count = 0;
				byQuality.TryGetValue(quality, out count);
				byQuality[quality] = count + 1;
				return EquipmentFilter.Matches(obj.Key);
			});
			EquipmentFilter.UpdateCounts(byType, byQuality);
		}
		ListView.RecordsUpdated(filterChanged);
	}

	#region FFListViewDataSource

	public void UpdateCell(GameObject go, int recordIndex)
	{
		UIEquipmentRow row = go.GetComponent<UIEquipmentRow>();
		// A record is one row. With Columns 4, record 2 covers items 8..11, and Min shortens the
		// final row.
		int index = recordIndex * Columns;
		if (index >= 0 && _ListData != null && index < _ListData.Count)
		{
			row.SetItems(_ListData.GetRange(index, Mathf.Min(Columns, _ListData.Count - index)),
				GetRecycleMeCount);
		}
		else
		{
			// Rows past the data get an empty list and no recycle-count callback.
			row.SetItems(new List<ItemWithQuantity>(), null);
		}
	}

	public int GetRecycleMeCount(string key)
	{
		int recycleMe = 0;
		// Returns 0 outside the recycle tab or for unselected keys.
		if (RecycleMe != null) RecycleMe.TryGetValue(key, out recycleMe);
		return recycleMe;
	}

	public int RecordCount
	{ get { return Mathf.CeilToInt((_ListData == null ? 0 : _ListData.Count) / (float) Columns); } }
	public int CellHeight { get { return EquipmentCellHeight; } }
	public GameObject CellPrefab { get { return EquipmentCellPrefab; } }
	
	#endregion
}
