/*
 * Unity and NGUI view components for boosts, legend slots, building details, shop shortcuts and
 * the casino, most of them reading state from the GameApi singleton. Components that track live
 * data subscribe to GameApi events in Start, or when their view is shown, and unsubscribe in
 * OnDestroy or on hide, so later boost, shield, skill, research or casino updates reach them.
 * UIBoostOverview builds a grid of boost, shield and active-skill entries plus a sorted table of
 * boost items. UIBoostSlot and UIBoostStorage compare the boostSlots modifier with the legends in
 * use. UICasinoOpenBox sends box-open requests, and its UICasinoReward children show the won
 * reward at full strength and the others dimmed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CALTAVIA.Network;
using CALTAVIA.Network.Objects;

using UnityEngine;

/// <summary>
/// Fills BoostsGrid with one entry per boost, at most one shield entry and one entry per active
/// skill key, and fills ItemTable with boost-type items; also opens the detail views for entries.
/// </summary>
public class UIBoostOverview : MonoBehaviour
{
    public GameObject ShieldEntryPrefab;
    public GameObject ActiveSkillPrefab;

    public GameObject ItemEntryPrefab;
    public UITable ItemTable;

    public GameObject BoostEntryPrefab;
    public UIGrid BoostsGrid;

    public UIView DetailView;
    public UIView LegendDetailView;
    public UILabel DetailTitle;
    public UILabel DetailLabel;
    public UILabel DetailTimeLeft;

    private void Start() {
      // Looks up the view named "LegendDetail" among all UIViews under the view manager, inactive
      // ones included, and replaces any inspector value; when none is found, ShowDetails(int) does
      // nothing.
      this.LegendDetailView = Array.Find<UIView>(UIViewManager.Instance.gameObject.GetComponentsInChildren<UIView>(true), (Predicate<UIView>) (v => v.name == "LegendDetail"));
      if (this.LegendDetailView == null)
        DisableLogging.Logger.LogError("Can't find go LegendDetail in Scene!");
      // Sorts item rows by ascending SortIndex: with SortIndex 3 against 5 it returns -1, so 3
      // comes first; equal indices return 1.
      this.ItemTable.onCustomSort += (Comparison<Transform>) ((a, b) => a.GetComponent<UIInventoryItem>().CurrentDefinition.SortIndex >= b.GetComponent<UIInventoryItem>().CurrentDefinition.SortIndex ? 1 : -1);
      // Boosts already known are replayed through the same handler before subscribing, so the grid
      // starts complete and later boosts arrive through the event.
      foreach (PlayerBoost boost in GameApi.Instance.Boosts)
        this.OnBoostAdded(boost);
      // Applies the current shield state once, because HandleOnShieldUpdated only runs again when
      // GameApi raises OnShieldUpdated.
      this.HandleOnShieldUpdated(GameApi.Instance.PlayerCity.Shield, GameApi.Instance.PlayerCity.Holiday);
      GameApi.Instance.OnBoostAdded += new GameApi.BoostHandler(this.OnBoostAdded);
      GameApi.Instance.OnShieldUpdated += new GameApi.ShieldHandler(this.HandleOnShieldUpdated);
      long serverTime = GameApi.Instance.GetServerTime();
      foreach (ActiveSkill activeSkill in GameApi.Instance.ActiveSkills.Values)
      {
        // Only skills active at the current server time get an entry; a null oldValue sends
        // HandleActiveSkill down its add path.
        if (activeSkill.IsActive(serverTime))
          this.HandleActiveSkill(activeSkill, (ActiveSkill) null);
      }
      GameApi.Instance.OnActiveSkillUpdated += new GameApi.ActiveSkillUpdateHandler(this.HandleActiveSkill);
      this.UpdateBoostItemList();
    }

    /// <summary>
    /// Keeps zero or one UIShieldEntry in the grid. With until = server time + 60000, an entry is
    /// created or reused and given that expiry; with until at or before server time, any existing
    /// entry is destroyed.
    /// </summary>
    private void HandleOnShieldUpdated(long until, bool holiday)
    {
      UIShieldEntry componentInChildren = this.BoostsGrid.GetComponentInChildren<UIShieldEntry>(true);
      if (until > GameApi.Instance.GetServerTime())
      {
        if (componentInChildren == null)
          componentInChildren = this.BoostsGrid.AddChildPrefab<UIShieldEntry>(this.ShieldEntryPrefab);
        componentInChildren.ExpiresMs = until;
        componentInChildren.Holiday = holiday;
      }
      else
      {
        if (!(componentInChildren != null))
          return;
        NGUITools.Destroy(componentInChildren.gameObject);
      }
    }

    /// <summary>
    /// A null newValue means the skill identified by oldValue.Key was removed. Otherwise the skill
    /// is added if it is active and has no entry yet, or its entry is destroyed if it is no longer
    /// active.
    /// </summary>
    private void HandleActiveSkill(ActiveSkill newValue, ActiveSkill oldValue)
    {
      if (this.ActiveSkillPrefab == null)
      {
        Debug.LogWarning("ActiveSkillPrefab is null, can't handle ActiveSkill event...");
      }
      else
      {
        // Inactive children are included, so hidden entries still match by key and are not
        // duplicated.
        UIActiveSkillEntry[] componentsInChildren = this.BoostsGrid.GetComponentsInChildren<UIActiveSkillEntry>(true);
        if (newValue == null)
        {
          foreach (UIActiveSkillEntry activeSkillEntry in componentsInChildren)
          {
            // Only the first entry with the matching key is destroyed.
            if (activeSkillEntry.Key == oldValue.Key)
            {
              NGUITools.Destroy(activeSkillEntry.gameObject);
              break;
            }
          }
        }
        else
        {
          // hasEntry records that an entry for this key already exists. An existing entry is destroyed
          // once the skill is no longer active, and no second entry is ever added for the same
          // key.
          bool hasEntry = false;
          long serverTime = GameApi.Instance.GetServerTime();
          foreach (UIActiveSkillEntry activeSkillEntry in componentsInChildren)
          {
            if (activeSkillEntry.Key == newValue.Key)
            {
              hasEntry = true;
              if (!newValue.IsActive(serverTime))
                NGUITools.Destroy(activeSkillEntry.gameObject);
              break;
            }
          }
          if (hasEntry || !newValue.IsActive(serverTime))
            return;
          this.BoostsGrid.AddChildPrefab<UIActiveSkillEntry>(this.ActiveSkillPrefab).SetSkill(newValue);
        }
      }
    }

    /// <summary>
    /// Removes the three handlers added in Start, so GameApi events raised after this component is
    /// destroyed no longer reach it.
    /// </summary>
    private void OnDestroy()
    {
      GameApi.Instance.OnBoostAdded -= new GameApi.BoostHandler(this.OnBoostAdded);
      GameApi.Instance.OnShieldUpdated -= new GameApi.ShieldHandler(this.HandleOnShieldUpdated);
      GameApi.Instance.OnActiveSkillUpdated -= new GameApi.ActiveSkillUpdateHandler(this.HandleActiveSkill);
    }

    /// <summary>
    /// Appends a new grid entry on every call without looking for an existing one, and lets
    /// UIBoostEntry read what it needs from the boost.
    /// </summary>
    private void OnBoostAdded(PlayerBoost boost) {
        UIBoostEntry boostEntry = this.BoostsGrid.AddChildPrefab<UIBoostEntry>(this.BoostEntryPrefab);
        boostEntry.Initialize(boost);
    }

    /// <summary>
    /// Returns true for attack, defense, gathering, hero XP, march size, shield and food upkeep
    /// items and for the five production types; every other item type is rejected.
    /// </summary>
    private bool BoostFilter(ItemDefinition definition) {
        if (definition.ItemType == ItemTypes.AttackBoost || definition.ItemType == ItemTypes.DefenseBoost || (definition.ItemType == ItemTypes.GatheringBoost || definition.ItemType == ItemTypes.HeroXpBoost) || (definition.ItemType == ItemTypes.MarchSizeBoost || definition.ItemType == ItemTypes.Shield || (definition.ItemType == ItemTypes.FoodUpkeepReduction || definition.ItemType == ItemTypes.Production_TYPE_1)) || (definition.ItemType == ItemTypes.Production_TYPE_2 || definition.ItemType == ItemTypes.Production_TYPE_3 || (definition.ItemType == ItemTypes.Production_TYPE_4 || definition.ItemType == ItemTypes.Production_TYPE_5)))
            return true;
        return false;
    }

    /// <summary>
    /// Called once from Start, so the table reflects the inventory counts at that moment.
    /// </summary>
    private void UpdateBoostItemList() {
        foreach (ItemDefinition current in GameMetaData.AllItems) {
            // An item is listed when it passes BoostFilter and is either sold in the store, owned
            // at least once, or has the key "shield_holiday".
            if (this.BoostFilter(current) && (current.ShowInStore || GameApi.Instance.GetInventoryItemCount(current.Key) > 0 || current.Key == "shield_holiday"))
                this.ItemTable.AddChildPrefab<UIInventoryItem>(this.ItemEntryPrefab).CurrentDefinition = current;
        }
    }

    /// <summary>
    /// Only DetailTitle is checked for null; DetailLabel, DetailTimeLeft and copyLabelTime are used
    /// directly. The time-left text is copied from the given label once, when the method is called.
    /// </summary>
    public void ShowDetails(string title, string text, UILabel copyLabelTime) {
        if (this.DetailTitle == null)
            DisableLogging.Logger.LogError("please set UIBoostOverview.DetailTitle");
        else
            this.DetailTitle.text = title;
        this.DetailLabel.text = text;
        this.DetailTimeLeft.text = GarnetecLocalization.GetFormattedValue("ui.boost_timeleft", new object[1]
        {
            copyLabelTime.text
        });
        this.DetailView.Show(false);
    }

    /// <summary>
    /// Opens the legend detail for a boost slot, showing the view before initializing its
    /// UIProfessionalDetails with the slot id.
    /// </summary>
    public void ShowDetails(int boostSlotId)
    {
      if (!(this.LegendDetailView != null))
        return;
      this.LegendDetailView.Show(false);
      this.LegendDetailView.GetComponent<UIProfessionalDetails>().Initialize(boostSlotId);
    }
}

  /// <summary>
  /// Shows one legend slot at SlotPosition as locked, free or occupied, with a countdown while
  /// occupied and a marker when the legend is dispatched.
  /// </summary>
  public class UIBoostSlot : MonoBehaviour
  {
    public int SlotPosition;
    public GameObject SlotLocked;
    public UISprite SlotSprite;
    public UILabel SlotLabel;
    public GameObject DispatchedObject;
    public Color ColorActive;
    public Color ColorInactive;
    public UIView DetailView;
    public bool DeactivateIconOnEmpty;

    private void Start()
    {
      this.DispatchedObject.SetActive(false);
      this.FetchBoost();
      // All three boost events go to FetchBoost, which ignores the boost argument and rebuilds the
      // whole slot from GameApi.
      GameApi.Instance.OnBoostAdded += new GameApi.BoostHandler(this.OnBoostUpdated);
      GameApi.Instance.OnBoostRemoved += new GameApi.BoostHandler(this.OnBoostUpdated);
      GameApi.Instance.OnBoostUpdated += new GameApi.BoostHandler(this.OnBoostUpdated);
    }

    private void OnDestroy()
    {
      GameApi.Instance.OnBoostAdded -= new GameApi.BoostHandler(this.OnBoostUpdated);
      GameApi.Instance.OnBoostRemoved -= new GameApi.BoostHandler(this.OnBoostUpdated);
      GameApi.Instance.OnBoostUpdated -= new GameApi.BoostHandler(this.OnBoostUpdated);
    }

    private void OnEnable()
    {
      // Started by name so that OnDisable can stop it with StopCoroutine(string), which only stops
      // coroutines started by name.
      this.StartCoroutine("UpdateTimeLabel");
    }

    private void OnDisable()
    {
      this.StopCoroutine("UpdateTimeLabel");
    }

    private void OnBoostUpdated(PlayerBoost boost)
    {
      this.FetchBoost();
    }

    /// <summary>
    /// Refreshes the countdown once a second from SecondsLeft. When the slot is empty, the label is
    /// left alone, so the free or locked text set by FetchBoost stays.
    /// </summary>
    private IEnumerator UpdateTimeLabel()
    {
      while (true)
      {
        PlayerBoost playerBoost = GameApi.Instance.LegendAtSlot(this.SlotPosition);
        if (playerBoost != null)
          this.SlotLabel.text = NumberFormatter.Duration(playerBoost.SecondsLeft, false, false);
        yield return new WaitForSeconds(1f);
      }
    }

    public void FetchBoost()
    {
      // The boostSlots modifier is taken as the number of unlocked slots, counted from position 0.
      // With a value of 2, positions 0 and 1 are unlocked and position 2 is locked.
      if ((int) GameApi.Instance.Modifiers.GetModifier(ModifierType.boostSlots) > this.SlotPosition)
      {
        this.SlotLocked.SetActive(false);
        // The dispatched marker and the label color are reset first, so nothing from an earlier
        // legend carries over.
        this.DispatchedObject.SetActive(false);
        this.SlotLabel.color = this.ColorInactive;
        PlayerBoost playerBoost = GameApi.Instance.LegendAtSlot(this.SlotPosition);
        if (playerBoost != null)
        {
          // Sets the remaining time from the end time at once; the coroutine then updates it every
          // second.
          this.SlotLabel.text = NumberFormatter.DurationByEndTime(playerBoost.End);
          this.SlotSprite.gameObject.SetActive(true);
          this.SlotSprite.spriteName = playerBoost.Item.SpriteName;
          this.SlotLabel.color = this.ColorActive;
          if (!string.IsNullOrEmpty(playerBoost.Dispatched))
          {
            this.DispatchedObject.SetActive(true);
          }
        }
        else
        {
          // Empty slots either hide the icon or show the "ui_check_failed" sprite, depending on
          // DeactivateIconOnEmpty.
          if (this.DeactivateIconOnEmpty)
            this.SlotSprite.gameObject.SetActive(false);
          else
            this.SlotSprite.spriteName = "ui_check_failed";
          this.SlotLabel.text = GarnetecLocalization.GetFormattedValue("ui.legends_free_slot");
        }
      }
      else
      {
        this.SlotSprite.gameObject.SetActive(false);
        this.SlotLocked.SetActive(true);
        this.SlotLabel.color = this.ColorInactive;
        this.SlotLabel.text = GarnetecLocalization.GetFormattedValue("ui.legends_locked_slot");
      }
    }

    /// <summary>
    /// An occupied slot opens the legend details, an empty unlocked slot opens the legends store,
    /// and a locked slot does nothing.
    /// </summary>
    public void OnSlotClicked()
    {
      if (GameApi.Instance.LegendAtSlot(this.SlotPosition) != null) {
        this.DetailView.Show(false);
        this.DetailView.GetComponent<UIProfessionalDetails>().Initialize(this.SlotPosition);
      } else {
        if (this.SlotLocked.activeSelf)
          return;
        UIViewManager.Instance.LegendsStore.Show(false);
      }
    }
  }

  /// <summary>
  /// Shows the boost duration bonus and enables the hire button while free legend slots remain,
  /// refreshing after boost and research changes.
  /// </summary>
  public class UIBoostStorage : MonoBehaviour
  {
    public UILabel LabelBonus;
    public UIButton HireButton;

    private void Start()
    {
      GameApi.Instance.OnBoostRemoved += new GameApi.BoostHandler(this.HandleOnBoostData);
      GameApi.Instance.OnBoostAdded += new GameApi.BoostHandler(this.HandleOnBoostData);
      GameApi.Instance.OnResearchLevel += new GameApi.ResearchHandler(this.HandleOnResearchLevel);
    }

    private void OnDestroy()
    {
      GameApi.Instance.OnBoostRemoved -= new GameApi.BoostHandler(this.HandleOnBoostData);
      GameApi.Instance.OnBoostAdded -= new GameApi.BoostHandler(this.HandleOnBoostData);
      GameApi.Instance.OnResearchLevel -= new GameApi.ResearchHandler(this.HandleOnResearchLevel);
    }

    private void HandleOnResearchLevel(string researchKey, int researchLevel)
    {
      // Also reached through the "OnShowInfo" message that UIBuildingDetailView sends when it
      // activates this info object. The event subscriptions in Start do not refresh it on their
      // own.
      this.OnShowInfo();
    }

    private void HandleOnBoostData(PlayerBoost boost)
    {
      this.OnShowInfo();
    }

    private void OnShowInfo()
    {
      // With 3 slots and 2 active legends the button is enabled; with 3 and 3 it is disabled.
      this.HireButton.isEnabled = (int) GameApi.Instance.Modifiers.GetModifier(ModifierType.boostSlots) > GameApi.Instance.ActiveLegends.Count;
      // The int cast drops any fraction, so a bonus of 12.7 shows as "+ 12%".
      this.LabelBonus.text = "+ " + ((int) GameApi.Instance.Modifiers.GetModifier(ModifierType.boostDurationBonus)).ToString() + "%";
    }

    public void ShowBoosts()
    {
      // PreventCloseOther is called before Show, so the store opens without first closing the view
      // underneath.
      UIViewManager.Instance.LegendsStore.PreventCloseOther();
      UIViewManager.Instance.LegendsStore.Show(false);
    }
  }

  /// <summary>
  /// Fills the building detail panel and turns on the one info child whose name matches the
  /// building, which receives an OnShowInfo message.
  /// </summary>
  public class UIBuildingDetailView : MonoBehaviour
  {
    public string BuildingKey;
    public UILabel LevelLabel;
    public UILabel NameLabel;
    public UILabel NameTitleLabel;
    public UILabel DescriptionLabel;
    public UI2DSprite DeferredBuildingImage;
    public Transform InfoContent;
    private GameObject ActiveInfoObject;
    private BuildingInstance CurrentBuilding;

    protected void Start()
    {
      // With no key set, nothing is shown until Initialize is called directly.
      if (string.IsNullOrEmpty(this.BuildingKey))
        return;
      this.CurrentBuilding = GameApi.Instance.GetBuildingByKey(this.BuildingKey);
      if (this.CurrentBuilding != null)
        this.Initialize(this.CurrentBuilding);
      else
        DisableLogging.Logger.LogWarning("Building detail view could not be initialized, missing building: " + this.BuildingKey);
    }

    public virtual void Initialize(BuildingInstance building)
    {
      this.CurrentBuilding = building;
      // Shows the level against the maximum, for example "3/10".
      this.LevelLabel.text = string.Format("{0}/{1}", building.Level, building.Definition.MaxLevel);
      this.NameTitleLabel.text = building.Definition.DisplayName;
      this.NameLabel.text = building.Definition.DisplayName;
      this.DescriptionLabel.text = building.Definition.Description;
      // The info child is chosen by name: the definition name, or "vehicle_info" for every
      // vehicle.
      string str = building.Definition.name;
      if (building.Definition.IsVehicle)
        str = "vehicle_info";
      // The image comes from the sprite of ClickableBaseBuilding.SelectedBuilding's renderer, not
      // from the building argument.
      ClickableBaseBuilding selectedBuilding = ClickableBaseBuilding.SelectedBuilding;
      DisableLogging.Logger.Log(selectedBuilding.Renderer.Renderer.sprite.name);
      this.DeferredBuildingImage.sprite2D = selectedBuilding.Renderer.Renderer.sprite;
      if (!(this.InfoContent != null))
        return;
      // The previously shown info object is hidden and forgotten before the new search, so a
      // failed search leaves no info visible.
      if (this.ActiveInfoObject != null)
      {
        this.ActiveInfoObject.SetActive(false);
        this.ActiveInfoObject = null;
      }
      // Only direct children of InfoContent are considered. A match is activated and sent
      // OnShowInfo, which no receiver is required to handle, and every other child is deactivated.
      foreach (Transform component in this.InfoContent.GetComponentsInChildren<Transform>(true))
      {
        if (!(component == this.InfoContent) && component.parent == this.InfoContent)
        {
          if (component.gameObject.name == str)
          {
            this.ActiveInfoObject = component.gameObject;
            DisableLogging.Logger.Log("Set info active:" + this.ActiveInfoObject);
            this.ActiveInfoObject.SetActive(true);
            this.ActiveInfoObject.SendMessage("OnShowInfo", SendMessageOptions.DontRequireReceiver);
          }
          else
            component.gameObject.SetActive(false);
        }
      }
      if (!(this.ActiveInfoObject == null))
        return;
      DisableLogging.Logger.LogWarning("Info view not found");
    }

    public virtual void OnBuildingUpgradeClicked()
    {
      // Opens the upgrade view for the next level, for example level 4 when the current level is
      // 3.
      UIViewManager.Instance.ShowBuildingUpgradeView(this.CurrentBuilding.Definition, this.CurrentBuilding.Level + 1);
    }
  }

  public class UIBuildingInfo : MonoBehaviour
  {
    private void OnShowInfo()
    {
    }

    private void Update()
    {
    }
  }

  public class UIBuildingPreviewImage : MonoBehaviour
  {
    public PreviewMapping[] Mapping;
    public UITexture PreviewImage;

    /// <summary>
    /// Searches the mapping in order and uses the first entry with that key. A null sprite or no
    /// matching entry only logs a warning and leaves the current image in place.
    /// </summary>
    public void SetPreviewImage(string key)
    {
      foreach (PreviewMapping preview in this.Mapping)
      {
        if (preview.BuildingKey == key)
        {
          if (preview.PreviewSprite != null)
            this.SetSprite(preview.PreviewSprite);
          else
            DisableLogging.Logger.LogWarning("Image is null for " + key);
          return;
        }
      }
      DisableLogging.Logger.LogWarning("No image found for " + key);
    }

    private void SetSprite(Sprite previewSprite)
    {
      // Shows the sprite's whole texture through the UITexture.
      this.PreviewImage.mainTexture = (Texture) previewSprite.texture;
    }
  }

  public class UIBuildingSprite : MonoBehaviour
  {
    public Sprite[] BuildingSprites;

    public void SetSpriteForBuildingDefinition(BuildingDefinition building)
    {
      this.GetComponent<UI2DSprite>().sprite2D = this.GetSpriteForBuildingDefinition(building);
    }

    /// <summary>
    /// Maps a building Id to a fixed index in BuildingSprites, for example "hq" to 18, so the array
    /// needs 20 entries for every id to resolve. A null or unknown Id returns null, which clears
    /// sprite2D in the caller.
    /// </summary>
    private Sprite GetSpriteForBuildingDefinition(BuildingDefinition building)
    {
      string id = building.Id;
      if (id != null)
      {
        int index;
        // The lookup dictionary is built again on every call.
        if (new Dictionary<string, int>(20){ { "intelligence_agency", 0 }, { "guest_troops_lodging", 1 }, { "hero_recovery", 2 }, { "boost_storage", 3 }, { "research_lab", 4 }, { "resource_protection", 5 }, { "resource_transfer", 6 }, { "resource_type1", 7 }, { "resource_type2", 8 }, { "resource_type3", 9 }, { "resource_type4", 10 }, { "resource_type5", 11 }, { "trap_factory", 12 }, { "unit_factory", 13 }, { "unit_recovery", 14 }, { "vehicle_resources", 15 }, { "vehicle_speed", 16 }, { "vehicle_troops", 17 }, { "hq", 18 }, { "equipment_factory", 19 } }.TryGetValue(id, out index))
        {
          switch (index)
          {
              case 0:
                return this.BuildingSprites[0];
              case 1:
                return this.BuildingSprites[1];
              case 2:
                return this.BuildingSprites[2];
              case 3:
                return this.BuildingSprites[3];
              case 4:
                return this.BuildingSprites[4];
              case 5:
                return this.BuildingSprites[5];
              case 6:
                return this.BuildingSprites[6];
              case 7:
                return this.BuildingSprites[7];
              case 8:
                return this.BuildingSprites[8];
              case 9:
                return this.BuildingSprites[9];
              case 10:
                return this.BuildingSprites[10];
              case 11:
                return this.BuildingSprites[11];
              case 12:
                return this.BuildingSprites[12];
              case 13:
                return this.BuildingSprites[13];
              case 14:
                return this.BuildingSprites[14];
              case 15:
                return this.BuildingSprites[15];
              case 16:
                return this.BuildingSprites[16];
              case 17:
                return this.BuildingSprites[17];
              case 18:
                return this.BuildingSprites[18];
              case 19:
                return this.BuildingSprites[19];
          }
        }
      }
      return (Sprite) null;
    }
  }

  public class UIButtonGetVipPoints : MonoBehaviour
  {
    public void ClickButton()
    {
      // Opens the shop filtered to VIP point items in the Resource category, and the time variant
      // filters VIP time items in Special, both in user-input mode.
      UIUserInventoryList.Instance.ShowQuickFilterShop(ItemInventoryMode.UserInput, ItemTypes.VipPoints, new ItemInventoryCategory?(ItemInventoryCategory.Resource), 0L);
    }

    public void ClickButtonTime()
    {
      UIUserInventoryList.Instance.ShowQuickFilterShop(ItemInventoryMode.UserInput, ItemTypes.VipTime, new ItemInventoryCategory?(ItemInventoryCategory.Special), 0L);
    }
  }

  public class UIButtonGetXp : MonoBehaviour
  {
    public void ClickButton()
    {
      UIUserInventoryList.Instance.ShowQuickFilterShop(ItemInventoryMode.UserInput, ItemTypes.HeroXp, new ItemInventoryCategory?(ItemInventoryCategory.Special), 0L);
    }
  }

  public class UICasinoFreeSpin : MonoBehaviour
  {
    public UILabel Label;
    public bool DependOnUICasinoView;

    private void Start()
    {
      // Calls UpdateLabel every second, starting half a second after Start.
      this.InvokeRepeating("UpdateLabel", 0.5f, 1f);
      // The inspector value is overwritten: the flag is set only when a UICasinoViewWheel is among
      // the parents.
      this.DependOnUICasinoView = this.GetComponentInParent<UICasinoViewWheel>() != null;
    }

    private void UpdateLabel()
    {
      int seconds;
      // Inside the wheel view, the countdown follows the wheel's current mode. Elsewhere, the
      // sooner spin is shown once high stakes is unlocked: with 300 normal and 120 high-stakes
      // seconds, 120 is shown.
      if (this.DependOnUICasinoView)
        seconds = !UICasinoViewWheel.HighstakesOn ? GameApi.Instance.NextFreeSpinSeconds : GameApi.Instance.NextFreeSpinHighStakesSeconds;
      else if (GameApi.Instance.HighStakesUnlocked)
        seconds = Mathf.Min(GameApi.Instance.NextFreeSpinHighStakesSeconds, GameApi.Instance.NextFreeSpinSeconds);
      else
        seconds = GameApi.Instance.NextFreeSpinSeconds;
      // Zero or negative seconds mean a spin is available, so the free-spin text replaces the
      // countdown.
      if (seconds <= 0)
        this.Label.text = GarnetecLocalization.GetFormattedValue("ui.free_spin");
      else
        this.Label.text = NumberFormatter.Duration(seconds, false, false);
    }

    public void RedirectToFreeSpin()
    {
      // Opens the casino in high-stakes mode when a free high-stakes spin is ready, and in normal
      // mode otherwise.
      if (GameApi.Instance.NextFreeSpinHighStakesSeconds <= 0)
      {
        UIViewManager.Instance.CasinoView.GetComponent<UICasinoViewWheel>().TurnHighstakesOn();
        UIViewManager.Instance.CasinoView.Show(false);
      }
      else
      {
        UIViewManager.Instance.CasinoView.GetComponent<UICasinoViewWheel>().TurnHighstakesOff();
        UIViewManager.Instance.CasinoView.Show(false);
      }
    }
  }

  /// <summary>
  /// Runs the box-opening screen: three box sprites and three reward displays, one free pick per
  /// box, and a gold-priced option to open all of them.
  /// </summary>
  public class UICasinoOpenBox : MonoBehaviour
  {
    public CasinoBox CurrentBox;
    public UICasinoReward[] RewardDisplays;
    public UISprite[] BoxSprites;
    public UIButton PremiumButton;
    public GameObject CloseButton;
    public UILabel PremiumCost;

    public int GetGoldCost(int multi)
    {
      // The gold cost scales with the hq level: level 4 in high stakes costs 4 * 75 * 10 = 3000.
      return GameApi.Instance.GetBuildingByKey("hq").Level * 75 * multi;
    }

    private void OnViewShow()
    {
      this.CurrentBox = GameApi.Instance.CasinoBox;
      int multi = 1;
      if (this.CurrentBox.Highstakes)
        multi = 10;
      this.PremiumCost.text = this.GetGoldCost(multi).ToString();
      if (this.CurrentBox.Type == CasinoBox.BoxType.envelope) {
        foreach (UISprite boxSprite in this.BoxSprites)
          boxSprite.spriteName = "icon_envelopes";
      } else {
        foreach (UISprite boxSprite in this.BoxSprites)
          boxSprite.spriteName = "box_generic";
      }
      // Subscribes each time the view is shown and unsubscribes in OnViewHide, so the handler is
      // only active while the view is visible.
      GameApi.Instance.OnCasinoRewards += new GameApi.CasinoRewardsHandler(this.HandleOnCasinoRewards);
      this.PremiumButton.isEnabled = true;
      // Re-enables all three box sprites and resets the three reward tweens for a new pick; the
      // close button stays hidden until a choice is made.
      for (int index = 0; index < 3; ++index)
      {
        this.BoxSprites[index].enabled = true;
        this.RewardDisplays[index].Reset();
      }
      this.CloseButton.SetActive(false);
    }

    private void OnViewHide()
    {
      GameApi.Instance.OnCasinoRewards -= new GameApi.CasinoRewardsHandler(this.HandleOnCasinoRewards);
    }

    private void OnDestroy()
    {
      GameApi.Instance.OnCasinoRewards -= new GameApi.CasinoRewardsHandler(this.HandleOnCasinoRewards);
    }

    /// <summary>
    /// A rewardIndex of -1 marks every reward as won, matching OpenCasinoBox(-1) in ChooseSlotAll.
    /// Otherwise only that index is won: with rewardIndex 1, displays 0 and 2 show their rewards
    /// dimmed. rewards must hold at least three entries.
    /// </summary>
    private void HandleOnCasinoRewards(int slotIndex, int rewardIndex, RewardData[] rewards)
    {
      for (int index = 0; index < 3; ++index)
      {
        if (index == rewardIndex || rewardIndex == -1)
          this.RewardDisplays[index].DisplayReward(rewards[index]);
        else
          this.RewardDisplays[index].DisplayIneligible(rewards[index]);
        this.BoxSprites[index].enabled = false;
      }
    }

    public void ChooseSlot0()
    {
      // The premium button is disabled and the close button shown as soon as the request is sent,
      // without waiting for the response.
      UIViewManager.Instance.WatchRequest(GameApi.Instance.OpenCasinoBox(0), null);
      this.PremiumButton.isEnabled = false;
      this.CloseButton.SetActive(true);
    }

    public void ChooseSlot1()
    {
      UIViewManager.Instance.WatchRequest(GameApi.Instance.OpenCasinoBox(1), null);
      this.PremiumButton.isEnabled = false;
      this.CloseButton.SetActive(true);
    }

    public void ChooseSlot2()
    {
      UIViewManager.Instance.WatchRequest(GameApi.Instance.OpenCasinoBox(2), null);
      this.PremiumButton.isEnabled = false;
      this.CloseButton.SetActive(true);
    }

    public void ChooseSlotAll()
    {
      int multi = 1;
      if (this.CurrentBox.Highstakes)
        multi = 10;
      // Opening all boxes goes ahead only when the gold precheck reports true; otherwise nothing
      // changes.
      UIViewManager.Instance.PrecheckGoldQuantity(this.GetGoldCost(multi), (System.Action<bool>) (result =>
      {
        if (!result)
          return;
        UIViewManager.Instance.WatchRequest(GameApi.Instance.OpenCasinoBox(-1), null);
        this.PremiumButton.isEnabled = false;
        this.CloseButton.SetActive(true);
      }), false);
    }
  }

  /// <summary>
  /// Shows one casino reward: a tween reveals it, particles play only for a won reward, and a
  /// reward that was not won is dimmed.
  /// </summary>
  public class UICasinoReward : MonoBehaviour
  {
    public UITweenGroup RewardTween;
    public UISprite RewardIcon;
    public UILabel RewardLabel;

    public ParticleSystem Particles;
    private RewardData CurrentReward;

    public void Reset()
    {
      this.RewardTween.Reset();
    }

    private void OnEnable()
    {
      // When re-enabled before its tween has reached the end state, any leftover particles are
      // stopped.
      if (this.RewardTween.EndState || !(this.Particles != null))
        return;
      this.Particles.Stop();
    }

    public void Close()
    {
      if (this.RewardTween.EndState)
        this.RewardTween.PlayReverse();
      if (!(this.Particles != null))
        return;
      this.Particles.Stop();
    }

    public void DisplayReward(RewardData reward)
    {
      if (this.Particles != null)
        this.Particles.Play();
      this.RewardTween.Play();
      DisableLogging.Logger.Log("Show reward: " + reward.Key + " " + reward.Type + " " + reward.Value);
      // The icon comes from the item definition. A "CREDITS" resource uses the "gold" sprite, and
      // any other reward keeps the previous icon.
      ItemDefinition itemDefinition = GameMetaData.FindItem(reward.Key);
      if (itemDefinition != null)
        this.RewardIcon.spriteName = itemDefinition.SpriteName;
      else if (reward.Type == RewardType.RESOURCE && reward.Key == "CREDITS")
        this.RewardIcon.spriteName = "gold";
      this.RewardIcon.alpha = 1f;
      this.RewardLabel.alpha = 1f;
      // Label reads like 5 x "Name", using the display name from UIRewardsReceived.
      this.RewardLabel.text = string.Format("{0} x \"{1}\"", reward.Value, UIRewardsReceived.GetRewardDisplayName(reward));
    }

    public void DisplayIneligible(RewardData reward)
    {
      this.RewardTween.Play();
      DisableLogging.Logger.Log("Show reward ineligable: " + reward.Key + " " + reward.Type + " " + reward.Value);
      ItemDefinition itemDefinition = GameMetaData.FindItem(reward.Key);
      if (itemDefinition != null)
        this.RewardIcon.spriteName = itemDefinition.SpriteName;
      else if (reward.Type == RewardType.RESOURCE && reward.Key == "CREDITS")
        this.RewardIcon.spriteName = "gold";
      // Rewards that were not won play the same reveal without particles, with icon and label at
      // one third opacity.
      this.RewardIcon.alpha = 0.33f;
      this.RewardLabel.alpha = 0.33f;
      this.RewardLabel.text = string.Format("{0} x \"{1}\"", reward.Value, UIRewardsReceived.GetRewardDisplayName(reward));
    }
  }
