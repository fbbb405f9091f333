/*
 * Drives the single inventory and store list: it keeps a filtered, sorted copy of the item
 * catalogue and feeds it to an FFListView as that view's data source. Three nullable filters
 * (category, mode, item type) are set through the SetFilter overloads or ShowQuickFilterShop, and
 * each of these rebuilds the list by running every catalogue item through PassFilter and then
 * telling the list view to redraw. In UserInput mode a caller supplies a callback through
 * RequestInput, and a tapped item goes to that callback instead of being used. Without a callback,
 * OnUseItemDirect sends a use request or opens the matching dialog. Game events for inventory
 * changes, removed tasks and hero detention either refresh the list or hide the view, and hiding
 * the view clears the callback, the watched task and the detention flag.
 */
using CALTAVIA;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIUserInventoryList : MonoBehaviour, FFListViewDataSource
{
    // Local fields
    public GameObject ItemCellPrefab;
    public GameObject ProfessionalCellPrefab;
    public int ItemCellHeight;
    public int ProfessionalCellHeight;

    public FFListView ListView;
    /// <summary>
    /// Holds the filtered records in SortIndex order, which the list view reads through RecordCount
    /// and UpdateCell. It is created once in Setup and afterwards only cleared and refilled by
    /// UpdateInventoryList.
    /// </summary>
    private List<ItemDefinition> ListData;

    /// <summary>
    /// The first Setup call sets this, and any later instance destroys its own GameObject in Setup.
    /// </summary>
    public static UIUserInventoryList Instance;

    /// <summary>
    /// When set, the view hides itself as soon as the game reports a task with this Id removed, and
    /// ShowTaskInfo shows this task in TaskWidget. OnViewHide clears it.
    /// </summary>
    public PlayerTask WatchedTask;
    /// <summary>
    /// Works like WatchedTask but for hero detention: detention updates refresh the widget while
    /// the hero is detained and hide the view once the hero is not.
    /// </summary>
    public bool WatchDetention;

    /// <summary>
    /// Objects in DelegateActivate are visible only in UserInput mode, and objects in
    /// DelegateDeactivate only outside it; OnViewShow and ShowQuickFilterShop apply this.
    /// </summary>
    public GameObject[] DelegateDeactivate;
    public GameObject[] DelegateActivate;

    public UIScrollViewFade SrollViewFader;

    public delegate void InventoryResult(ItemDefinition itemUsed);

    public UIChangeInventoryFilter DefaultButtonMode;
    public UIChangeInventoryFilter DefaultButtonFilter;
    public UILabel TitleLabel;

    public UIModifierValue ResourceCapacity;
    public UIResourceProperty ResourceCurrent;
    public UIResourceRateDisplay ResourceRate;


    public GameObject TaskContainer;

    public UITaskWidget TaskWidget;

    /// <summary>
    /// RequestInput sets this callback. When it is present, InvokeUseItem hands the chosen item to
    /// it instead of using the item.
    /// </summary>
    private InventoryResult CurrentDelegate;

   

    /// <summary>
    /// A null category or type removes that restriction, and the mode decides which of PassFilter's
    /// acceptance rules apply.
    /// </summary>
    public ItemInventoryCategory? FilterCategory;
    public ItemInventoryMode? FilterMode;
    public ItemTypes? FilterType;

    public bool HasDelegate { get { return CurrentDelegate != null; } }

    public bool IsUserInventory { get { return FilterMode == ItemInventoryMode.MyItems; } }

    private bool ShowDelegateObjects
    {
        get
        {
            return FilterMode == ItemInventoryMode.UserInput;
        }
    }

    /// <summary>
    /// ListData is created here, so this has to run before anything rebuilds or reads the list. It
    /// registers the singleton, binds the list view to this data source and starts on the Special
    /// category in Store mode. It then fills the list and deactivates the object so it stays hidden
    /// until shown.
    /// </summary>
    public void Setup()
    {
        // A second instance removes itself and leaves the first one registered.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        this.ListData = new List<ItemDefinition>();
        this.ListView.DataSource = this;
        this.FilterCategory = ItemInventoryCategory.Special;
        this.FilterMode = ItemInventoryMode.Store;

        this.UpdateInventoryList(false);

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Groups catalogue items by Category, keeping the catalogue order inside each list; Start
    /// builds it.
    /// </summary>
    private Dictionary<ItemInventoryCategory, List<ItemDefinition>> CategoryCache;

    private void CreateCategoryCache()
    {
        this.CategoryCache = new Dictionary<ItemInventoryCategory, List<ItemDefinition>>();
        
        foreach(var item in GameMetaData.AllItems)
        {
            // Creates a bucket on the first sight of a category, so only categories that occur in
            // the catalogue get a key.
            if(!this.CategoryCache.ContainsKey(item.Category))
            {
                this.CategoryCache[item.Category] = new List<ItemDefinition>();
            }

            this.CategoryCache[item.Category].Add(item);
        }
    }

    private bool Initialized;
    
    /// <summary>
    /// Subscribes to the game events here and unsubscribes in OnDestroy, so the handlers stay
    /// attached while the object is inactive between shows.
    /// </summary>
    void Start()
    {
        GameApi.Instance.OnTaskRemoved += OnTaskRemoved;
        GameApi.Instance.OnHeroDetentionUpdated += OnHeroDetentionUpdated;

        GameApi.Instance.OnInventoryChange += OnInventoryChange;

        this.CreateCategoryCache();

        if(!Initialized)
        {
            Initialized = true;
        }
    }

    private void OnDestroy()
    {
        GameApi.Instance.OnTaskRemoved -= OnTaskRemoved;
        GameApi.Instance.OnHeroDetentionUpdated -= OnHeroDetentionUpdated;

        GameApi.Instance.OnInventoryChange -= OnInventoryChange;
    }

    /// <summary>
    /// Ignored unless WatchDetention is set. While the hero is detained, the widget is refreshed
    /// with the new start and end; otherwise the view hides.
    /// </summary>
    private void OnHeroDetentionUpdated(long start, long end)
    {
        if (!WatchDetention)
            return;

        if(GameApi.Instance.HeroDetained)
        {
            this.TaskWidget.ApplyDetentionData(start,end,GameApi.Instance.Hero.DetainedSpeedup);
        }
        else
        {
            GetComponent<UIView>().Hide();
        }
    }

    /// <summary>
    /// Rebuilds only when an item crosses zero: oldQuantity 0 means it just appeared, and quantity
    /// 0 means it ran out. A change from 3 to 5 leaves item null and does nothing. Items outside
    /// the active type or category are skipped.
    /// </summary>
    private void OnInventoryChange(string key, int quantity, int oldQuantity)
    {
        ItemDefinition item = null;

        if(oldQuantity == 0)
        {
            item = GameMetaData.FindItem(key);
        }
        else if(quantity == 0)
        {
            item = GameMetaData.FindItem(key);
        }


        if(item != null)
        {
            if(FilterType != null && item.ItemType != FilterType)
                return;

            if(FilterCategory != null && item.Category != FilterCategory)
                return;

            // Passing keepPosition true runs the rebuild at once without the fader, so the scroll
            // position is kept.
            this.UpdateInventoryList(true);
        }
    } 

    /// <summary>
    /// Matches by Id, so a different object that stands for the same task still closes the view.
    /// </summary>
    private void OnTaskRemoved(PlayerTask task)
    {
        if(WatchedTask != null && task.Id == WatchedTask.Id)
        {
            GetComponent<UIView>().Hide();
        }
    }

    /// <summary>
    /// Clears the type filter but keeps the current category, so the list becomes the new mode
    /// combined with the existing category.
    /// </summary>
    public void SetFilter(ItemInventoryMode mode)
    {
        this.FilterType = null;
        FilterMode = mode;
        this.UpdateInventoryList();
        DisableLogging.Logger.Log("Set filter mode to:" + this.FilterCategory + " _ " + this.FilterMode + " _ " + this.FilterType);
    }

    /// <summary>
    /// Clears the type filter but keeps the current mode.
    /// </summary>
    public void SetFilter(ItemInventoryCategory category)
    {
        this.FilterType = null;
        this.FilterCategory = category;
        this.UpdateInventoryList();
        DisableLogging.Logger.Log("Set filter category to:" + this.FilterCategory + " _ " + this.FilterMode + " _ " + this.FilterType);
    }

    /// <summary>
    /// Resets category to Special and clears the mode; with no mode, PassFilter rejects everything
    /// unless the mode is set again afterwards, as ShowQuickFilterShop(ItemTypes) does.
    /// </summary>
    public void SetFilter(ItemTypes type)
    {
        this.FilterCategory = ItemInventoryCategory.Special;
        this.FilterMode = null;
        this.FilterType = type;
        this.UpdateInventoryList();
        DisableLogging.Logger.Log("Set filter type to:" + this.FilterCategory + " _ " + this.FilterMode + " _ " + this.FilterType);
    }


    /// <summary>
    /// Rules are tried in order, and the first match decides. Two exceptions come first and skip
    /// the type and category checks: Envelopes show under Legends in the store, and they show under
    /// War in MyItems when owned. After the type and category checks, Store and UserInput accept
    /// items marked ShowInStore, and MyItems and UserInput accept owned items or items flagged
    /// ShowIfZero. Everything else is rejected.
    /// </summary>
    private bool PassFilter(ItemDefinition item)
    {
        if (this.FilterMode == ItemInventoryMode.Store && this.FilterCategory == ItemInventoryCategory.Legends && item.Category == ItemInventoryCategory.Envelopes)
        {
            return true;
        }

        if (this.FilterMode == ItemInventoryMode.MyItems && this.FilterCategory == ItemInventoryCategory.War && item.Category == ItemInventoryCategory.Envelopes && GameApi.Instance.GetInventoryItemCount(item.Key) > 0)
        {
            return true;
        }

        // Filter out by type.
        if (this.FilterType != null && item.ItemType != this.FilterType)
            return false;

        // Filter out by category.
        if (this.FilterCategory != null && item.Category != this.FilterCategory)
            return false;

        // In the store and for user input show items that are sold in the store.
        if (this.FilterMode == ItemInventoryMode.Store 
            || this.FilterMode == ItemInventoryMode.UserInput)
        {
            // In UserInput mode either rule is enough. An unowned item with ShowInStore passes
            // here, and an owned item without ShowInStore passes in the next block.
            if (item.ShowInStore)
            {
                return true;
            }
        }

        // For my items don't show items with no quantity, except some configred in json.
        if (FilterMode == ItemInventoryMode.MyItems
            || FilterMode == ItemInventoryMode.UserInput)
        {
            if (GameApi.Instance.GetInventoryItemCount(item.Key) > 0 || item.ShowIfZero)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the delegate-only objects for the current mode and redraws the list without keeping the
    /// scroll position.
    /// </summary>
    void OnViewShow()
    {
        foreach (var go in this.DelegateDeactivate)
        {
            go.SetActive(!this.ShowDelegateObjects);
        }

        foreach (var go in this.DelegateActivate)
        {
            go.SetActive(this.ShowDelegateObjects);
        }

        ListView.RecordsUpdated(false);
    }

    /// <summary>
    /// Drops the watch state and the callback, so a later plain open uses items directly. A
    /// UserInput session is reset to Special in Store mode, and each of the two SetFilter calls
    /// rebuilds the list. The title returns to the store title, and the resource and task panels
    /// are hidden.
    /// </summary>
    void OnViewHide()
    {
        WatchDetention = false;

        WatchedTask = null;
        CurrentDelegate = null;


        if (FilterMode == ItemInventoryMode.UserInput)
        {
            SetFilter(ItemInventoryMode.Store);
            SetFilter(ItemInventoryCategory.Special);
        }

        TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.store_title");
        HideResourceInfo();
        this.TaskContainer.SetActive(false);
    }

    /// <summary>
    /// The rebuild is wrapped in a closure so it can run either right away or through the fader's
    /// content change. It clears ListData and looks up each catalogue key again with FindItem,
    /// logging keys that don't resolve. It keeps the items that pass the filter and sorts them
    /// before notifying the list view.
    /// </summary>
    private void UpdateInventoryList(bool keepPosition=false)
    {
        UIScrollViewFade.OnRequestContent onContent = delegate ()
        {
            this.ListData.Clear();

            int count = 0;

            foreach (var itemDef in GameMetaData.AllItems)
            {
                var item = GameMetaData.FindItem(itemDef.Key);

                if (item != null)
                {
                    if (this.PassFilter(item))
                    {
                        count++;
                        this.ListData.Add(item);
                    }
                }
                else
                {
                    DisableLogging.Logger.LogWarning("ItemDefinition not found for key: " + itemDef.Key);
                }
            }

            DisableLogging.Logger.Log(count + " items found.");


            // Sorts by ascending SortIndex, so items with indexes 5 and 2 end up in the order 2,
            // 5.
            this.ListData.Sort(delegate (ItemDefinition a, ItemDefinition b)
            {
                return a.SortIndex - b.SortIndex;
            });

            this.ListView.RecordsUpdated(keepPosition);
        };

        // With keepPosition the list updates in place. Otherwise onContent is handed to the
        // fader's ChangeContent.
        if (keepPosition)
        {
            onContent();
        }
        else
        {
            this.SrollViewFader.ChangeContent(onContent);
        }
    }

    /// <summary>
    /// Entry point for a tapped item: if RequestInput supplied a callback, the item goes to it;
    /// otherwise the item is used directly and a warning is logged.
    /// </summary>
    public void InvokeUseItem(ItemDefinition item)
    {
        if (CurrentDelegate != null)
        {
            OnUseItemExplicit(item);
        }
        else
        {
            OnUseItemDirect(item);
            DisableLogging.Logger.LogWarning("No delegate active.");
        }
    }

	/// <summary>
	/// Assumes CurrentDelegate is set; InvokeUseItem checks this before calling.
	/// </summary>
	public void OnUseItemExplicit(ItemDefinition itemDefinition)
	{
		this.CurrentDelegate(itemDefinition);
    }

	/// <summary>
	/// Dispatches on UsageType. ExplicitTarget items are refused, ImmediateSilent items send one
	/// use request at once, and ImmediateUserAction items open a dialog or confirmation chosen by
	/// item key. Keys that are not in the switch do nothing.
	/// </summary>
	public void OnUseItemDirect(ItemDefinition itemDefinition)
	{
	    if ( itemDefinition.UsageType == ItemUseTypes.ExplicitTarget)
	    {
	        DisableLogging.Logger.LogWarning("Can't use item directly.");
	        return;
	    }

	    if ( itemDefinition.UsageType == ItemUseTypes.ImmediateSilent)
	    {

	        // Uses a quantity of 1. For legends, a notification with the display name follows only
	        // when the request succeeds.
	        var request = GameApi.Instance.UseItem(itemDefinition.Key, 1).watch();

	        if (itemDefinition.IsLegend)
	        {
	            // show success message.
	            request.OnFinished += (bool success) =>
	            {
	                if (success)
	                {
	                    UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.legends.hire_feedback", new object[] { itemDefinition.DisplayName}));
	                }
	            };
            }
	    }

	    if (itemDefinition.UsageType == ItemUseTypes.ImmediateUserAction)
	    {
	        switch (itemDefinition.Key)
	        {
	            case ("rename_hero"):

	                UIViewManager.Instance.ModalRenameHero.Show();

	                break;

	            case ("rename_player"):

	                UIViewManager.Instance.ModalRenamePlayer.Show();

	                break;

	            case ("change_portrait"):

	                UIViewManager.Instance.ModalChangePortrait.Show();

	                break;

                // After the user confirms and the request finishes, every view closes, whether the
                // request succeeded or not.
                case ("random_teleporter"):

	                UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_random_teleport_title"), GarnetecLocalization.GetFormattedValue("ui.confirm_random_teleport_body"), delegate (bool result)
	                {
	                    if (result)
	                    {
	                        UIViewManager.Instance.WatchRequest(GameApi.Instance.UseItem("random_teleporter"), null).OnFinished += delegate (bool success)
	                        {
	                            UIView.CloseAllViews();
	                        };
	                    }
	                });

	                break;

	            case ("server_teleporter"):

	                UIViewManager.Instance.ShowWorldTransferView();

	                break;

	            // Asks for confirmation first. The request is then only watched, and no view is
	            // closed.
	            case ("daily_quest_refresh"): // Refresh Quests 

	                UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_refresh_quests"), GarnetecLocalization.GetFormattedValue("ui.confirm_refresh_quests_body"), delegate (bool result)
	                {
	                    if (result)
	                    {
	                        UIViewManager.Instance.WatchRequest(GameApi.Instance.UseItem(itemDefinition.Key), null);
	                    }
	                });

	                break;

	            case ("alliance_quest_refresh"): // Refresh Quests 

	                // Without an alliance the user gets an error notification, and no confirmation
	                // is shown.
	                if (GameApi.Instance.Alliance == null)
	                {
	                    UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.item_alliance_refresh_error"));
	                    return;
	                }

	                UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_refresh_quests"), GarnetecLocalization.GetFormattedValue("ui.confirm_refresh_quests_body"), delegate (bool result)
	                {
	                    if (result)
	                    {
	                        UIViewManager.Instance.WatchRequest(GameApi.Instance.UseItem(itemDefinition.Key), null);
	                    }
	                });

	                break;

	            case ("hero_skill_reset"):

	                UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_hero_skill_reset_title"), GarnetecLocalization.GetFormattedValue("ui.confirm_hero_skill_reset_body"), delegate (bool result)
	                {
	                    if (result)
	                    {
	                        UIViewManager.Instance.WatchRequest(GameApi.Instance.ResetHeroSkills(), null).OnFinished += delegate (bool success)
	                        {
	                            UIView.CloseAllViews();
	                        };
	                    }
	                });

	                break;

	            case ("active_skill_reset"):

	                // The reset is offered only when CanResetActiveSkills is true; otherwise a
	                // cooldown error notification appears instead.
	                if (GameApi.Instance.CanResetActiveSkills)
	                {
	                    UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_active_skill_reset_title"), GarnetecLocalization.GetFormattedValue("ui.confirm_active_skill_reset_body"), delegate (bool result)
	                    {
	                        if (result)
	                        {
	                            UIViewManager.Instance.WatchRequest(GameApi.Instance.ResetActiveSkills(), null).OnFinished += delegate (bool success)
	                            {
	                                UIView.CloseAllViews();
	                            };
	                        }
	                    });
	                }
	                else
	                {
	                    UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.error.reset_active_skills_cooldown"));
	                }

	                break;

	            // Timed shields ask for confirmation first and then go through
	            // ConfirmUseItemIfShielded, which asks a second time if an active holiday shield
	            // would be cancelled.
	            case ("shield_3d"):
                case ("shield_1d"):
	            case ("shield_8h"):

	                UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_use_shield_title"), GarnetecLocalization.GetFormattedValue("ui.confirm_use_shield_body"), delegate (bool result)
	                {
	                    if (result)
	                    {
	                        this.ConfirmUseItemIfShielded(itemDefinition.Key, false);
	                    }
	                });
	                break;

	            case ("shield_holiday"):

	                // The confirmation appears only when no RaiseHolidayShield task exists and no
	                // holiday shield is up. In any other case the item is used at once without
	                // asking.
	                if (GameApi.Instance.GetTaskWithType("RaiseHolidayShield") == null
	                   && !GameApi.Instance.IsHolidayShielded)
	                {
	                    UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_use_holidayShield_title"), GarnetecLocalization.GetFormattedValue("ui.confirm_use_holidayShield_body"), delegate(bool result)
	                    {
	                        if (result)
	                        {
	                            ConfirmUseItemIfShielded(itemDefinition.Key, true);
	                        }
	                    });
	                }
	                else
	                {
	                    UIViewManager.Instance.WatchRequest(GameApi.Instance.UseItem(itemDefinition.Key), null);
	                }
	                break;

	        }
	    }
	}

    /// <summary>
    /// Asks a second time only when the item would replace the other kind of shield: a normal
    /// shield while holiday-shielded, or a holiday shield while normally shielded. The holiday
    /// state is checked first, so when both flags are set only the first case applies. With no key
    /// the item is used at once; otherwise the key gets _head and _body suffixes for the modal
    /// text.
    /// </summary>
    private void ConfirmUseItemIfShielded(string itemKey, bool holidayShield)
    {
        string confirmationMessageKey = null;

        if (GameApi.Instance.IsHolidayShielded)
        {
            if (!holidayShield)
            {
                confirmationMessageKey = "ui.confirm_cancel_holiday_shield";
            }
        }
        else if (GameApi.Instance.IsShielded)
        {
            if (holidayShield)
            {
                confirmationMessageKey = "ui.confirm_cancel_shield";
            }
        }

        if (confirmationMessageKey == null)
        {
            UIViewManager.Instance.WatchRequest(GameApi.Instance.UseItem(itemKey), null);
        }
        else
        {
            UIViewManager.Instance.ShowModalConfirmation(confirmationMessageKey + "_head", confirmationMessageKey + "_body", delegate (bool ok)
            {
                if (ok)
                {
                    UIViewManager.Instance.WatchRequest(GameApi.Instance.UseItem(itemKey), null);
                }
            }, true);
        }
    }

	/// <summary>
	/// Shows task or detention info only when one of them is already watched, so callers set
	/// WatchedTask or WatchDetention before calling. The list opens in UserInput mode for the given
	/// type with no category filter, and the callback is stored afterwards.
	/// </summary>
	public void RequestInput(ItemTypes filterType, InventoryResult action)
    {
		if (WatchedTask != null || WatchDetention)
		    ShowTaskInfo();

		this.ShowQuickFilterShop(ItemInventoryMode.UserInput, filterType, null);
        this.CurrentDelegate = action;
    }

    /// <summary>
    /// SetFilter(type) clears the mode, so the mode is set to Store afterwards and the list is
    /// rebuilt a second time. The result is store items of that type in the Special category.
    /// </summary>
    public void ShowQuickFilterShop(ItemTypes filterType)
    {
        UIViewManager.Instance.ShowInventory();
        SetFilter(filterType);
        this.FilterMode = ItemInventoryMode.Store;
        this.UpdateInventoryList();
    }

    /// <summary>
    /// A watched task takes priority over detention. Detention data comes from the hero's current
    /// DetainedSince, DetainedUntil and DetainedSpeedup values.
    /// </summary>
    public void ShowTaskInfo()
    {
        if (WatchedTask != null)
        {
            this.TaskWidget.ApplyTaskData(WatchedTask);
            this.TaskContainer.SetActive(true);
        }
        else if (this.WatchDetention)
        {
            this.TaskWidget.ApplyDetentionData(GameApi.Instance.Hero.DetainedSince, GameApi.Instance.Hero.DetainedUntil, GameApi.Instance.Hero.DetainedSpeedup);
            this.TaskContainer.SetActive(true);
        }
        else
            DisableLogging.Logger.LogWarning("Tried to show task widget, but UIUserInventoryList.WatchedTask is null!");
    }

    /// <summary>
    /// Only the five resource item types show the capacity and current-amount widgets, and each
    /// type maps to its matching capacity modifier and resource. Any other type hides both widgets,
    /// the same as HideResourceInfo. targetValue is passed on to the current-amount widget and
    /// defaults to 0.
    /// </summary>
    public void ShowResourceInfo(ItemTypes type, long targetValue = 0)
    {
        if(type == ItemTypes.TYPE_1|| type == ItemTypes.TYPE_2 || type == ItemTypes.TYPE_3 || type == ItemTypes.TYPE_4 || type == ItemTypes.TYPE_5)
        {
            ResourceCapacity.gameObject.SetActive(true);
            ResourceCurrent.gameObject.SetActive(true);

            ResourceCurrent.TargetValue = targetValue;

            if(type == ItemTypes.TYPE_1)
            {
                ResourceCapacity.GetModifier = ModifierType.type1Capacity;
                ResourceCurrent.Resource = ResourceType.TYPE_1;
            }
            else if (type == ItemTypes.TYPE_2)
            {
                ResourceCapacity.GetModifier = ModifierType.type2Capacity;
                ResourceCurrent.Resource = ResourceType.TYPE_2;
            }
            else if (type == ItemTypes.TYPE_3)
            {
                ResourceCapacity.GetModifier = ModifierType.type3Capacity;
                ResourceCurrent.Resource = ResourceType.TYPE_3;
            }
            else if (type == ItemTypes.TYPE_4)
            {
                ResourceCapacity.GetModifier = ModifierType.type4Capacity;
                ResourceCurrent.Resource = ResourceType.TYPE_4;
            }
            else if (type == ItemTypes.TYPE_5)
            {
                ResourceCapacity.GetModifier = ModifierType.type5Capacity;
                ResourceCurrent.Resource = ResourceType.TYPE_5;
            }

            // Forces a refresh after the modifier and resource are switched, so the widgets show
            // the newly selected resource.
            this.ResourceCapacity.ForceRefresh();
            this.ResourceCurrent.ForceRefresh();
        }
        else
        {
            ResourceCapacity.gameObject.SetActive(false);
            ResourceCurrent.gameObject.SetActive(false);
            ResourceCurrent.TargetValue = 0;
        } 
    }

    public void HideResourceInfo()
    {
        ResourceCapacity.gameObject.SetActive(false);
        ResourceCurrent.gameObject.SetActive(false);
        ResourceCurrent.TargetValue = 0;
    }

    /// <summary>
    /// Sets all three filters together, unlike the SetFilter overloads, so a null category removes
    /// the category filter here. It also sets the delegate objects itself, picks a special title
    /// for speedup or hero XP input, and shows resource info only for the Resource category.
    /// </summary>
    public void ShowQuickFilterShop(ItemInventoryMode mode, ItemTypes type, ItemInventoryCategory? category, long targetValue = 0)
    {
        GetComponent<UIView>().PreventCloseOther();
        UIView.CloseAllSecondaryViews();
        UIViewManager.Instance.ShowInventory();
        this.FilterCategory = category;
        this.FilterMode = mode;
        this.FilterType = type;

        this.UpdateInventoryList();

        foreach (var go in this.DelegateDeactivate)
        {
            go.SetActive(!this.ShowDelegateObjects);
        }

        foreach (var go in this.DelegateActivate)
        {
            go.SetActive(this.ShowDelegateObjects);
        }

        // Only these two UserInput cases change the title; every other case keeps the current
        // text, which OnViewHide resets to the store title.
        if (this.FilterMode == ItemInventoryMode.UserInput && this.FilterType == ItemTypes.SpeedUp)
        {
            TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.store_title_speedups");
        }

        if (FilterMode == ItemInventoryMode.UserInput && FilterType == ItemTypes.HeroXp)
        {
            TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.store_title_xp");
        }

        if (category == ItemInventoryCategory.Resource)
        {
            ShowResourceInfo(type,targetValue);
        }
        else
        {
            HideResourceInfo();
        }

        DisableLogging.Logger.Log("Set filter type to:" + this.FilterCategory + " _ " + this.FilterMode + " _ " + this.FilterType);
    }

    /// <summary>
    /// The list view calls this for each cell. An index outside ListData, such as -1 or Count,
    /// blanks the cell by setting its sprite alpha to 0. A valid cell gets the item, is named after
    /// the item's key and is made visible.
    /// </summary>
    public void UpdateCell(UnityEngine.GameObject go, int recordIndex)
    {
        if (recordIndex < 0 || recordIndex >= this.ListData.Count)
        {
            go.GetComponent<UISprite>().alpha = 0;
            return;
        }

        go.GetComponent<UIInventoryItem>().SetItemDefinition(this.ListData[recordIndex]);
        go.name = this.ListData[recordIndex].Key;
        go.GetComponent<UISprite>().alpha = 1;
    }


    #region FFListViewDataSource
    /// <summary>
    /// FFListView reads RecordCount, CellHeight and CellPrefab. CellHeight and CellPrefab switch on
    /// the same condition, so the cell height always matches the chosen prefab.
    /// </summary>
    public int RecordCount
    {
        get
        {
            return this.ListData.Count;
        }
    }


    public int CellHeight
    {
        get
        {
            if (this.FilterMode == ItemInventoryMode.MyItems && this.FilterCategory == ItemInventoryCategory.Legends)
                return ProfessionalCellHeight;

            return ItemCellHeight;
        }
    }


    public GameObject CellPrefab
    {
        get 
        {
            if (this.FilterMode == ItemInventoryMode.MyItems && this.FilterCategory == ItemInventoryCategory.Legends)
                return ProfessionalCellPrefab;

            return ItemCellPrefab;
        }
    }

    #endregion
}
