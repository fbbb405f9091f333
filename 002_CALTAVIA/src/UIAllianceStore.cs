/*
 * Drives the alliance store screen. On show it picks the layout from the player's alliance role,
 * resets the coin count, applies the chosen mode and requests store data. It then waits for the
 * reply to build the item rows. Store and restock mode are broadcast through the static
 * OnModeChanged event, which this view and every item entry subscribe to, so one call switches
 * both the tabs and each row's buttons. StoreCoins is static state shared with the entries: it is
 * set to -1 on show, overwritten by each store reply, and read each frame for the coins label.
 */
using UnityEngine;
using System.Collections.Generic;
using DisableLogging;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;

public class UIAllianceStore : MonoBehaviour
{
	public UITable ItemsTable;
	public GameObject ItemPrefab;
	public GameObject LoadingObject;
	public GameObject CoinsObject;
	public UILabel CoinsLabel;
	public GameObject TabButton1;
	public GameObject TabButton2;
	public GameObject SubHeader;
	public UILabel LoyaltyLabel;
	public delegate void OnModeChangedHandler(bool isRestockMode);
	public static event OnModeChangedHandler OnModeChanged;
	public static int StoreCoins;
	bool Initialized = false;
	bool RestockModeEnabled = false;
	
	/// <summary>
	/// Only records the wanted mode; it takes effect the next time OnViewShow runs.
	/// </summary>
	public void PreselectRestock(bool isRestock){
		RestockModeEnabled = isRestock;
	}
	
	void Start ()
	{
		GameApi.Instance.OnAllianceStoreData += OnAllianceStoreData;
		GameApi.Instance.OnAllianceStatusChange += OnAllianceStatusChange;
		UIAllianceStore.OnModeChanged += HandleOnModeChanged;
		// Seeds the loyalty label with the current value before subscribing, so the label is
		// filled even if no change event ever fires.
		HandleOnLoyaltyChange(string.Empty, GameApi.Instance.Loyalty, 0);
		GameApi.Instance.OnLoyaltyChange += HandleOnLoyaltyChange;
	}
	
	void OnDestroy ()
	{
		GameApi.Instance.OnAllianceStoreData -= OnAllianceStoreData;
		GameApi.Instance.OnAllianceStatusChange -= OnAllianceStatusChange;
		UIAllianceStore.OnModeChanged -= HandleOnModeChanged;
		GameApi.Instance.OnLoyaltyChange -= HandleOnLoyaltyChange;
	}

	void HandleOnLoyaltyChange(string key, int quantity, int oldQuantity)
	{
	    this.LoyaltyLabel.text = NumberFormatter.Currency(quantity);
	}

	void HandleOnModeChanged (bool isRestockMode)
	{
		if(!isRestockMode){
			TabButton1.GetComponent<UIChangeAllianceStoreMode>().SetActive();
			TabButton2.GetComponent<UIChangeAllianceStoreMode>().SetInactive();
		} else {
			TabButton1.GetComponent<UIChangeAllianceStoreMode>().SetInactive();
			TabButton2.GetComponent<UIChangeAllianceStoreMode>().SetActive();
		}
	}

	void OnViewShow()
	{	
		LoadingObject.SetActive(true);
		StoreCoins = -1; // -1 signals not initialized
		// Members below leader and co-leader lose the coins display and both tabs and see the
		// sub-header instead. The leader branch leaves CoinsObject as it is, and
		// OnAllianceStatusChange turns it on for those roles.
		if(GameApi.Instance.Alliance.Role != AllianceRoleType.LEADER && GameApi.Instance.Alliance.Role != AllianceRoleType.CO_LEADER){
			CoinsObject.SetActive(false);
			TabButton1.SetActive(false);
			TabButton2.SetActive(false);
			SubHeader.SetActive(true);
		} else {
			TabButton1.SetActive(true);
			TabButton2.SetActive(true);
			SubHeader.SetActive(false);
		}

		if(RestockModeEnabled){
			SetRestockMode();
		} else  {
			SetStoreMode();
		}
		HandleOnModeChanged(RestockModeEnabled);
		// The store request is handed to the view manager, and its reply arrives through
		// OnAllianceStoreData.
		UIViewManager.Instance.WatchRequest(GameApi.Instance.GetAllianceStore());
	}
	
	void OnAllianceStatusChange(AllianceStatus status)
	{
		if(status != null){
			if(status.Role == AllianceRoleType.LEADER || status.Role == AllianceRoleType.CO_LEADER){
				if(this.CoinsObject != null){
					CoinsObject.SetActive(true);
				}
			}
		}
	}

	void Update()
	{
		if(this.CoinsLabel != null)
		{
			// Refreshed every frame from the static value, so the formatted -1 shows until the
			// first store reply arrives.
			this.CoinsLabel.text = NumberFormatter.Currency(StoreCoins);
		}
	}
	
	void OnAllianceStoreData(int coins, Dictionary<string, int> items)
	{
		Logger.Log("Coins: " + coins);
		StoreCoins = coins;

		// Rows are built only on the first reply, because OnViewShow can request the store again.
		// Existing rows update themselves from later replies.
		if(!Initialized)
		{
			Logger.Log("Received store items:");
			foreach (KeyValuePair<string, int> pair in items)
			{
				Logger.Log(pair.Key + " count: " + pair.Value);
				ItemsTable.AddChildPrefab<UIAllianceStoreEntry>(ItemPrefab).Initialize(pair.Key, pair.Value);
			}
			// Broadcast after the rows exist, so each new entry, which subscribed in Initialize,
			// applies the current mode to its buttons.
			if(UIAllianceStore.OnModeChanged != null){
				UIAllianceStore.OnModeChanged(RestockModeEnabled);
			}
			Initialized = true;
		}
		LoadingObject.SetActive(false);
	}

	public void SetRestockMode()
	{
		RestockModeEnabled = true;
		if(UIAllianceStore.OnModeChanged != null){
			UIAllianceStore.OnModeChanged(RestockModeEnabled);
		}
	}

	public void SetStoreMode()
	{
		RestockModeEnabled = false;
		if(UIAllianceStore.OnModeChanged != null){
			UIAllianceStore.OnModeChanged(RestockModeEnabled);
		}
	}
}
