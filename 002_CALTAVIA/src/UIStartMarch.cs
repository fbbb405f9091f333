/*
 * Drives the march-setup screen that picks units, boosts and hero for a march to one map
 * coordinate. InitializeMarchView resets the boost checkboxes and builds one slider per available
 * unit type; each slider reports its count through SetUnitCount into CurrentTroops. Update calls
 * Recalculate every frame, which rebuilds the key-to-count map, asks GameApi for travel time, load
 * and resource rate, and enables the start button. Boost selection lives only in the checkbox
 * sprite names, which TakeBoosts, BuildBoostData and the capacity limit read back. ButtonSendMarch
 * sends the last serialized troops and handles shield-loss confirmation; InitializeMarchView must
 * run before Recalculate, which reads CurrentTroops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIStartMarch : MonoBehaviour
{
	public UILabel TroopCountLabel;
	public UILabel TroopLoadLabel;
	public UILabel TroopTimeLabel;
	public UILabel TroopResourceRateLabel;
	public UILabel TroopResourceRateLabelPre;
	public UISprite TroopResourceCountIcon;
	public UILabel TroopResourceCountLabel;
	public UITable UnitTable;

	public UILabel HeroLabel;
	public UILabel HeroDispatchedLabel;
	public GameObject[] DeactivateOnReinforce;
	public GameObject ActivateOnReinforce;

	public UISprite HeroCheckbox;
	public UIButton StartButton;

	public GameObject UnitSliderPrefab;
	public UILabel NoUnitsAvailableLabel;

	/// <summary>
	/// Four boost slots, indexed 0 to 3; the sprite name is the state: "ui_check_ok" selected,
	/// "ui_check_failed" unlocked but unselected, "transparent" beyond the boostSlots modifier.
	/// </summary>
	public UISprite[] BoostsCheckboxes;

	/// <summary>
	/// Collects the keys of the legends on checked slots in slot order, e.g. slots 0 and 2 checked
	/// give two keys; it reads indexes 0 to 3, so the array needs at least four entries.
	/// </summary>
	public string[] TakeBoosts
	{
		get
		{
			List<string> ret = new List<string>();

			for(int i = 0; i <= 3; i++)
			{
				if( BoostsCheckboxes[i].spriteName == "ui_check_ok")
				{
					ret.Add( GameApi.Instance.LegendAtSlot(i).Key);
				}
			}

			return ret.ToArray();
		}
	}

	/// <summary>
	/// Chosen count per unit type, written by the slider callbacks and replaced with an empty map
	/// on each InitializeMarchView.
	/// </summary>
	private Dictionary<UnitDefinition, int> CurrentTroops;
	private Dictionary<UnitDefinition, int> CurrentInventory;

	private int TargetX;
	private int TargetY;
	private int VehicleId;

	/// <summary>
	/// Resource rate per second from GameApi; package targets show its reciprocal as a duration
	/// instead.
	/// </summary>
	private double TargetResourceRate;

	public int UnitsTotal { get; private set;}

	private TileType TargetTileType;

	private bool TakeHero = false;

	/// <summary>
	/// Rebuilt from CurrentTroops on every Recalculate and keyed by unit Key; ButtonSendMarch sends
	/// whatever the last Recalculate stored.
	/// </summary>
	private Dictionary<string, int> CurrentTroopsSerialized;

	private int TroopCapacityLimit;
	private MarchType CurrentType;
	/// <summary>
	/// Set from the same argument as VehicleId; the capacity limit reads this one, while duration,
	/// load and dispatch read VehicleId.
	/// </summary>
	private int CurrentVehicleId;

	private bool AgreedToLooseShield;

	FFSliderGroupConstraint _SliderGroupConstraint;

	/// <summary>
	/// Fetches the constraint component on first use and keeps it, so it must sit on the same
	/// GameObject.
	/// </summary>
	FFSliderGroupConstraint SliderGroupConstraint
	{
		get
		{
			if(_SliderGroupConstraint==null)
			{
				_SliderGroupConstraint = GetComponent<FFSliderGroupConstraint>();
			}
			return _SliderGroupConstraint;
		}
	}

	/// <summary>
	/// Every boost event goes to OnBoostUpdated; OnDestroy removes the same four handlers.
	/// </summary>
	private void Start()
	{
		UnitsTotal = 0;
		CurrentTroopsSerialized = new Dictionary<string, int>();

		GameApi.Instance.OnBoostAdded += OnBoostUpdated;
		GameApi.Instance.OnBoostRemoved += OnBoostUpdated;
		GameApi.Instance.OnBoostUpdated += OnBoostUpdated;

		GameApi.Instance.OnActiveSkillUpdated += OnActiveSkillUpdated;
	}

	/// <summary>
	/// Active skills can change troop capacity, so the limit is recomputed whenever one changes.
	/// </summary>
	private void OnActiveSkillUpdated(CALTAVIA.Network.Objects.ActiveSkill newValue, CALTAVIA.Network.Objects.ActiveSkill oldValue)
	{
		UpdateTroopCapacityLimit();
	}

	private void OnDestroy()
	{
		GameApi.Instance.OnActiveSkillUpdated -= OnActiveSkillUpdated;
		GameApi.Instance.OnBoostAdded -= OnBoostUpdated;
		GameApi.Instance.OnBoostRemoved -= OnBoostUpdated;
		GameApi.Instance.OnBoostUpdated -= OnBoostUpdated;
	}

	/// <summary>
	/// Reopens the prepare view for the current map info with the stored march type and shield
	/// agreement; does nothing when no info is selected.
	/// </summary>
	public void CloseAndGoBack()
	{
		if(UIWorldMapHandler.CurrentInfo != null)
		{
			UIViewManager.Instance.ShowPrepareMarchView( CurrentType, UIWorldMapHandler.CurrentInfo.GetX(), UIWorldMapHandler.CurrentInfo.GetY(), UIWorldMapHandler.CurrentInfo.GetTileType(), AgreedToLooseShield );
		}
	}

	/// <summary>
	/// A legend boost that appears or changes gets its slot forced on, and the slot is only ticked
	/// if that legend is not dispatched; -1 means the boost holds no slot.
	/// </summary>
	private void OnBoostUpdated(CALTAVIA.Network.Objects.PlayerBoost boost)
	{
		if(boost.IsLegend)
		{
			int slot = GameApi.Instance.LegendSlotByBoost(boost);
			if(slot != -1)
			{
				TryToggleBoost(slot, true);
			}
		}
	}

	/// <summary>
	/// Subscribed only between OnViewShow and OnViewHide, unlike the handlers added in Start.
	/// </summary>
	void HandleOnBoostAdded (CALTAVIA.Network.Objects.PlayerBoost boost)
	{
		UpdateTroopCapacityLimit();
	}

	void OnViewShow()
	{
		GameApi.Instance.OnBoostAdded += HandleOnBoostAdded;
	}

	void OnViewHide()
	{
		GameApi.Instance.OnBoostAdded -= HandleOnBoostAdded;
	}

	/// <summary>
	/// Labels follow slider, hero and boost changes because they are recomputed every frame.
	/// </summary>
	private void Update()
	{
		Recalculate();
	}

	private void OnFFSliderGroupsConstraintKickedIn(FFSliderGroupConstraint constraint)
	{
		DisableLogging.Logger.Log("OnFFSliderGroupsConstraintKickedIn");
		UpdateUnitsTotal();
		Recalculate();
	}

	/// <summary>
	/// Outside reinforcement the capacity counts as a resource hunt for Resource and AttackPVP
	/// marches or an EndgameGoal target. Reinforcement takes the smaller of plain capacity and the
	/// target's cached help capacity, e.g. 5000 and 3000 give 3000. The result becomes the slider
	/// group's total cap.
	/// </summary>
	private void UpdateTroopCapacityLimit()
	{
		if( CurrentType != MarchType.Reinforce)
		{
			bool isResourceHunt = CurrentType == MarchType.Resource || CurrentType == MarchType.AttackPVP || TargetTileType == TileType.EndgameGoal;
			TroopCapacityLimit = GameApi.Instance.GetEffectiveTroopsUnitCapacity(CurrentVehicleId, TakeBoosts, isResourceHunt);
		}
		else
		{
			TroopCapacityLimit = Mathf.Min(GameApi.Instance.GetEffectiveTroopsUnitCapacity(CurrentVehicleId, TakeBoosts, false), (int)UIWorldInfoBox.CachedPlayerHelpCapacity.HelpCapacity);
		}

		SliderGroupConstraint.TotalCap = TroopCapacityLimit;

		DisableLogging.Logger.Log("New TroopCapacityLimit is "+TroopCapacityLimit);
	}

	/// <summary>
	/// Order matters: boost checkboxes are reset before the capacity limit reads TakeBoosts, and
	/// the target tile type is set before the limit and the label visibility use it.
	/// </summary>
	public void InitializeMarchView(MarchType type, int targetX, int targetY, int vehicleId, bool agreeToLooseShield)
	{
		AgreedToLooseShield = agreeToLooseShield;
		CurrentType = type;
		CurrentVehicleId = vehicleId;
		DisableLogging.Logger.Log("InitializeMarchView: "+type+" x: " + targetX +" y:"+ targetY + " vehicleId:" + vehicleId + "TargetTileType:"+TargetTileType);

		// Slots below the boostSlots modifier become unchecked and the rest hidden, e.g. a
		// modifier of 2 leaves slots 0 and 1 selectable; no boost stays selected after this loop.
		for(int i = 0; i < 4; i++)
		{
			if((int)GameApi.Instance.Modifiers.GetModifier(ModifierType.boostSlots) > i)
			{
				BoostsCheckboxes[i].spriteName = "ui_check_failed";
			}
			else
			{
				BoostsCheckboxes[i].spriteName = "transparent";
			}
		}

		CurrentTroops = new Dictionary<UnitDefinition, int>();
		CurrentInventory = GameApi.Instance.GetUnitInventory();

		// Removes the sliders from any earlier setup before new ones are added.
		UnitTable.GetChildList().ForEach( t => GameObject.Destroy(t.gameObject) );

		VehicleId = vehicleId;

		TargetX = targetX;
		TargetY = targetY;
		// A selected building wins over a selected tile; with neither, the tile type from the
		// previous setup stays.
		if(UIWorldMapHandler.SelectedBuilding != null)
			TargetTileType = UIWorldMapHandler.SelectedBuilding.GetTileType();
		else if(UIWorldMapHandler.SelectedTile != null)
			TargetTileType = UIWorldMapHandler.SelectedTile.GetTileType();

		UpdateTroopCapacityLimit();

		int unitCount = 0;
		// Traps and unit types with no stock get no slider; unitCount decides whether the
		// empty-list label shows.
		foreach (KeyValuePair<UnitDefinition, int> entry in CurrentInventory) {
			if(entry.Key.Trap) continue;
			if(entry.Value <= 0) continue;
			unitCount++;
			DisableLogging.Logger.Log("Found: "+entry.Key.Key+" count: "+entry.Value);

			UIPassSoldierCountValue unitSlider = UnitTable.AddChildPrefab<UIPassSoldierCountValue>(UnitSliderPrefab);
			// The name is 9 minus the tier, e.g. tier 2 becomes "7", so higher tiers get lower
			// names.
			unitSlider.name = string.Format("{0}", 9-(int)entry.Key.Tier);

			// The slider reports a key and count; the unit is looked up by key and stored through
			// SetUnitCount, which also refreshes every slider's remaining cap.
			unitSlider.Setup(entry.Key, entry.Value, obj=>{
				UnitDefinition unit = GameMetaData.FindUnit(obj.Key);
				SetUnitCount(unit, obj.Value);
			});

			unitSlider.GetComponent<UILabeledSlider>().Value = 0;
			unitSlider.GetComponent<UILabeledSlider>().SetValue(0);
		}
		if(unitCount > 0)
		{
			NoUnitsAvailableLabel.enabled = false;
		}
		else
		{
			NoUnitsAvailableLabel.enabled = true;
		}

		// Reinitialised after all sliders exist so the constraint sees the new set, then given the
		// cap again.
		SliderGroupConstraint.ReInit();
		SliderGroupConstraint.TotalCap = TroopCapacityLimit;

		UnitTable.Reposition();
		UnitTable.repositionNow = true;

		// Rate labels show for resource, junkyard, defeated-alliance and package tiles and for
		// AttackPVP; the count icon and label below depend on the tile type only.
		TroopResourceRateLabel.gameObject.SetActive(
			TargetTileType == TileType.Resource ||
			TargetTileType == TileType.Junkyard ||
			TargetTileType == TileType.PveAllianceDefeated||
			type == MarchType.AttackPVP ||
			TargetTileType == TileType.Package
		);

		TroopResourceRateLabelPre.gameObject.SetActive(
			TargetTileType == TileType.Resource ||
			TargetTileType == TileType.Junkyard ||
			TargetTileType == TileType.PveAllianceDefeated||
			type == MarchType.AttackPVP ||
			TargetTileType == TileType.Package
		);

		TroopResourceCountIcon.gameObject.SetActive(
			TargetTileType == TileType.Resource ||
			TargetTileType == TileType.Junkyard ||
			TargetTileType == TileType.PveAllianceDefeated||
			TargetTileType == TileType.Package
		);
		TroopResourceCountLabel.gameObject.SetActive(
			TargetTileType == TileType.Resource ||
			TargetTileType == TileType.Junkyard ||
			TargetTileType == TileType.PveAllianceDefeated||
		    TargetTileType == TileType.Package
		);

		DisableLogging.Logger.LogWarning(TargetTileType.ToString());

		// These branches read UIWorldMapHandler.SelectedBuilding, so these tile types need a
		// selected building.
		if(TargetTileType == TileType.Resource ||
		   TargetTileType == TileType.Junkyard ||
		   TargetTileType == TileType.PveAllianceDefeated)
		{
			TroopResourceRateLabelPre.text = GarnetecLocalization.GetFormattedValue("ui.march_rate");
			TroopResourceCountIcon.spriteName = UIWorldMapHandler.SelectedBuilding.GetResourceType().ToString();
			TroopResourceCountLabel.text = NumberFormatter.Currency( UIWorldMapHandler.SelectedBuilding.GetPowerOrResources());
		}
		else if(TargetTileType == TileType.Package)
		{
			DisableLogging.Logger.LogWarning("!! " + TargetTileType.ToString());

			// The icon defaults to the resource type name, with three types mapped to other sprite
			// names.
			string spriteName = UIWorldMapHandler.SelectedBuilding.GetResourceType().ToString();

			if(UIWorldMapHandler.SelectedBuilding.GetResourceType() == CALTAVIA.Network.Messages.ResourceType.CREDITS)
			{
				spriteName = "gold";
			}
			else if(UIWorldMapHandler.SelectedBuilding.GetResourceType() == CALTAVIA.Network.Messages.ResourceType.TYPE_XP)
			{
				spriteName = "HeroXp";
			}
			else if(UIWorldMapHandler.SelectedBuilding.GetResourceType() == CALTAVIA.Network.Messages.ResourceType.COINS)
			{
				spriteName = "CasinoChips";
			}

			TroopResourceCountIcon.spriteName = spriteName;

			TroopResourceRateLabelPre.text = GarnetecLocalization.GetFormattedValue("ui.march_rate_package");
			// Shows one unit every 1/rate seconds, e.g. a rate of 0.01 gives 100 seconds, using
			// TargetResourceRate from the last Recalculate.
			TroopResourceRateLabel.text = NumberFormatter.Duration((int)(1.0/TargetResourceRate), false, true);

			TroopResourceCountLabel.text = GarnetecLocalization.GetFormattedValue("ui.package_level_"+UIWorldMapHandler.SelectedBuilding.Level);
		}

		// The hero starts unselected with no warning; a dispatched or detained hero, or a
		// reinforcement, keeps it off.
		EnableHero(false);
		SetReinforceObjectsActive(true);

		if(!string.IsNullOrEmpty(GameApi.Instance.Hero.Dispatched) || GameApi.Instance.HeroDetained )
		{
			DisableHero();
		}
		if(type == MarchType.Reinforce)
		{
			DisableHero();
			SetReinforceObjectsActive(false);
		}

		// Resets every slider to its minimum after the caps are set.
		UnitTable.GetChildList().ForEach( t => t.GetComponent<UIPassSoldierCountValue>().SetMinValue() );

		HeroDispatchedLabel.gameObject.SetActive(false);
		// The hero label prefers detained, then dispatched, then the default invitation; the
		// dispatched marker is shown only in the middle case.
		if(GameApi.Instance.HeroDetained)
		{
			HeroLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_detained");
		}
		else if(!string.IsNullOrEmpty(GameApi.Instance.Hero.Dispatched))
		{
			HeroLabel.text = GarnetecLocalization.GetFormattedValue("ui.hero_title");
			HeroDispatchedLabel.gameObject.SetActive(true);
		}
		else
		{
			HeroLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_include_hero");
		}
	}

	/// <summary>
	/// true shows the normal-march objects and hides the reinforcement one; false swaps them.
	/// </summary>
	private void SetReinforceObjectsActive(bool state)
	{
		foreach(GameObject go in DeactivateOnReinforce)
		{
			go.SetActive(state);
		}
		ActivateOnReinforce.SetActive(!state);
	}

	/// <summary>
	/// Runs only with a selected building: packages show a duration, rates of at least 1 are
	/// rounded per second, and smaller rates are scaled to a longer time unit.
	/// </summary>
	private void UpdateResourceRate()
	{
		ClickableWorldBuilding targetBuilding = UIWorldMapHandler.SelectedBuilding;

		if(targetBuilding != null)
		{
			CALTAVIA.Network.Messages.ResourceClass resourceClass = CALTAVIA.Network.Messages.ResourceClass.RESOURCE;

			if(targetBuilding.IsPackage)
			{
				resourceClass = CALTAVIA.Network.Messages.ResourceClass.PACKAGE;
			}

			TargetResourceRate = GameApi.Instance.GetEffectiveTroopsResourceRate(VehicleId, TakeHero, TakeBoosts, resourceClass, targetBuilding.ResourceFieldType, targetBuilding.Level);

			if(targetBuilding.IsPackage)
			{
				TroopResourceRateLabel.text = NumberFormatter.Duration((int)(1.0/TargetResourceRate), false, true);
			}
			else
			{
				if(TargetResourceRate >= 1)
				{
					TroopResourceRateLabel.text = GarnetecLocalization.GetFormattedValue("ui.resource_per_second", Mathf.Round((float)TargetResourceRate));
				}
				else
				{
					int seconds = 1;
					int rate = GetResourceRatePerTimeUnit(TargetResourceRate, out seconds);
					TroopResourceRateLabel.text = GarnetecLocalization.GetFormattedValue("ui.resource_per_seconds", rate, seconds);
				}
			}
		}
	}

	/// <summary>
	/// Scales a fractional rate by 60, 60, 24 and 7 until it reaches 1 or the steps run out.
	/// Example: 0.005 becomes 0.3 per 60 s, then 18 per 3600 s, returning 18 with seconds 3600. A
	/// rate of 0 runs all four steps and returns 0 per 604800 s; a negative rate skips the loop
	/// with seconds 1.
	/// </summary>
	public static int GetResourceRatePerTimeUnit(double rate, out int seconds)
	{
		seconds = 1;
		int i = 0;
		int[] multipliers = { 60, 60, 24, 7 };
		while (rate >= 0 && rate < 1 && i < multipliers.Length) {
			rate = rate * multipliers [i];
			seconds = seconds * multipliers [i];
			i++;
		}
		return (int)System.Math.Round (rate);
	}

	/// <summary>
	/// Sums the chosen counts and gives each slider the room still free, e.g. limit 1000 and 600
	/// chosen give CapLeft 400.
	/// </summary>
	private void UpdateUnitsTotal()
	{
		UnitsTotal = 0;
		foreach (KeyValuePair<UnitDefinition, int> entry in CurrentTroops) {
			UnitsTotal+=entry.Value;
		}

		UnitTable.GetChildList().ForEach( t => t.GetComponent<UILabeledSlider>().CapLeft = TroopCapacityLimit - UnitsTotal );
	}

	/// <summary>
	/// Overwrites an existing count or adds the unit, so each unit appears once.
	/// </summary>
	public void SetUnitCount(UnitDefinition unit, int count)
	{
		if(CurrentTroops.ContainsKey(unit))
			CurrentTroops[unit] = count;
		else
			CurrentTroops.Add(unit, count);

		UpdateUnitsTotal();
	}

	/// <summary>
	/// With a legend in the slot that is not dispatched, the checkbox toggles, or turns on when
	/// forceOn is set. An empty but unlocked slot opens the legends store instead; a locked slot
	/// changes nothing. Capacity is recomputed in every case because boosts feed it.
	/// </summary>
	private void TryToggleBoost(int slot, bool forceOn = false)
	{
		if(GameApi.Instance.LegendAtSlot(slot) != null)
		{
			if(string.IsNullOrEmpty(GameApi.Instance.LegendAtSlot(slot).Dispatched))
			{
				if(!forceOn && BoostsCheckboxes[slot].spriteName == "ui_check_ok")
				{
					BoostsCheckboxes[slot].spriteName = "ui_check_failed";
				}
				else
				{
					BoostsCheckboxes[slot].spriteName = "ui_check_ok";
				}
				Recalculate();
			}
		}
		else if((int)GameApi.Instance.Modifiers.GetModifier(ModifierType.boostSlots) > slot)
		{
			UIViewManager.Instance.LegendsStore.PreventCloseOther();

			UIView.CloseAllSecondaryViews();
			UIViewManager.Instance.LegendsStore.Show(false);
		}
		UpdateTroopCapacityLimit();
	}

	public void ToggleBoostSlot0()
	{
		TryToggleBoost(0);
	}

	public void ToggleBoostSlot1()
	{
		TryToggleBoost(1);
	}

	public void ToggleBoostSlot2()
	{
		TryToggleBoost(2);
	}

	public void ToggleBoostSlot3()
	{
		TryToggleBoost(3);
	}

	/// <summary>
	/// Flips the hero choice and refreshes the labels at once.
	/// </summary>
	public void ToggleHero()
	{
		if(TakeHero)
		{
			DisableHero();
		}
		else
		{
			EnableHero();
		}

		Recalculate();
	}

	/// <summary>
	/// A dispatched or detained hero cannot be taken; the notification shows only when warnOnFail
	/// is set, and the checkbox is cleared in both cases.
	/// </summary>
	private void EnableHero(bool warnOnFail = true)
	{
		if(!string.IsNullOrEmpty(GameApi.Instance.Hero.Dispatched))
		{
			if(warnOnFail)
				UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.hero_already_dispatched"));

			DisableHero();
		}
		else if(GameApi.Instance.HeroDetained)
		{
			if(warnOnFail)
				UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.hero_detained_fail"));

			DisableHero();
		}
		else
		{
			TakeHero = true;
			HeroCheckbox.spriteName = "ui_check_ok";
		}
	}

	private void DisableHero()
	{
		TakeHero = false;
		HeroCheckbox.spriteName = "ui_check_failed";
	}

	/// <summary>
	/// Clears the hero whenever it has been dispatched elsewhere, so a stale selection never
	/// reaches the dispatch.
	/// </summary>
	private void Recalculate()
	{
		if(!string.IsNullOrEmpty(GameApi.Instance.Hero.Dispatched))
		{
			DisableHero();
		}

		int troopsAmount = 0;
		int d = 0;

		// Rebuilt from scratch each call so counts for units no longer chosen do not remain.
		CurrentTroopsSerialized = new Dictionary<string, int>();
		foreach (KeyValuePair<UnitDefinition, int> entry in CurrentTroops) {
			CurrentTroopsSerialized.Add(entry.Key.Key, entry.Value);
			troopsAmount+=entry.Value;
		}

		long currentCap = 0;
		TroopLoadLabel.text = "0";
		if(troopsAmount > 0)
		{

			bool isResourceHunt = CurrentType == MarchType.Resource || CurrentType == MarchType.AttackPVP || TargetTileType == TileType.EndgameGoal;

			ClickableWorldBuilding building = UIWorldMapHandler.SelectedBuilding;
			ClickableTile tile = UIWorldMapHandler.SelectedTile;
			if(building != null)
			{
				// Duration comes back in milliseconds; dividing by 1000 and truncating gives whole
				// seconds, e.g. 90500 gives 90.
				double timeTaken = GameApi.Instance.GetTroopsDuration(
					GameApi.Instance.PlayerCity.X,
					GameApi.Instance.PlayerCity.Y,
					building.CoordX,
					building.CoordY,
					CurrentTroopsSerialized,
					VehicleId,
					TakeHero,
					TakeBoosts,
					isResourceHunt) / 1000;

				d = (int)timeTaken;

				// Load is computed only for building targets; plain tiles show "-/-".
				currentCap = GameApi.Instance.GetEffectiveTroopsResourceCapacity(CurrentTroopsSerialized, VehicleId, TakeHero, building.Type);
				TroopLoadLabel.text = NumberFormatter.Currency(currentCap);
			}
			else if(tile != null)
			{
				TroopLoadLabel.text = "-/-";
				double timeTaken = GameApi.Instance.GetTroopsDuration(
					GameApi.Instance.PlayerCity.X,
					GameApi.Instance.PlayerCity.Y,
					tile.CoordX,
					tile.CoordY,
					CurrentTroopsSerialized,
					VehicleId,
					TakeHero,
					TakeBoosts,
					isResourceHunt) / 1000;

				d = (int)timeTaken;
			}
		}

		// The shown count is clamped to the limit, e.g. 1200 chosen with limit 1000 shows the
		// limit on both sides.
		TroopCountLabel.text = NumberFormatter.Currency(Math.Min(troopsAmount, TroopCapacityLimit))+" / "+NumberFormatter.Currency(TroopCapacityLimit);

		// Zero seconds, including no troops, shows "-/-".
		if(d>0)
			TroopTimeLabel.text = NumberFormatter.Duration(d, false, false);
		else
			TroopTimeLabel.text = "-/-";

		// Generic per-second text, replaced by UpdateResourceRate whenever a building is selected.
		TroopResourceRateLabel.text = GarnetecLocalization.GetFormattedValue("ui.resource_per_second", TargetResourceRate);

		UpdateResourceRate();

		// A march can start only with at least one unit chosen.
		if(troopsAmount > 0)
			StartButton.isEnabled = true;
		else
			StartButton.isEnabled = false;


	}

	/// <summary>
	/// Returns the legend ids for checked slots in the same slot order as TakeBoosts; this is what
	/// the dispatch request carries.
	/// </summary>
	private int[] BuildBoostData()
	{
		List<int> ret = new List<int>();

		for(int i = 0; i <= 3; i++)
		{
			if(BoostsCheckboxes[i].spriteName == "ui_check_ok")
			{
				ret.Add(GameApi.Instance.LegendAtSlot(i).Id);
			}
		}

		return ret.ToArray();
	}

	public void ButtonUpgrades()
	{

	}

	public void ButtonClearQueue()
	{
		UnitTable.GetChildList().ForEach( t => t.GetComponent<UIPassSoldierCountValue>().SetMinValue() );
	}

	/// <summary>
	/// Fills sliders greedily in table child order, e.g. limit 1000 with maxima 600 and 800 gives
	/// 600, then 400, then 0 for the rest.
	/// </summary>
	public void ButtonQueueAll()
	{
		var countLeft = TroopCapacityLimit;

		DisableLogging.Logger.Log("Queue: "+countLeft);

		UnitTable.GetChildList().ForEach( t =>
		                                 {
			var slider = t.GetComponent<UILabeledSlider>();
			if(countLeft >= slider.MaxValue)
			{
				DisableLogging.Logger.Log("ALL "+slider.gameObject.name+" set to "+slider.MaxValue);

				slider.SetValue(slider.MaxValue);
				// Subtracts the value the slider took rather than its maximum.
				countLeft -= (int)slider.Value;
			}
			else
			{
				DisableLogging.Logger.Log("ALL2 "+slider.gameObject.name+" set to "+countLeft);

				slider.SetValue(countLeft);
				countLeft = 0;
			}
		});
	}

	/// <summary>
	/// AttackPVE is never hostile; Resource and CampPosition are hostile only when an idle troop on
	/// the target belongs to another alliance or the player has none; every other type is hostile.
	/// </summary>
	public bool IsHostileAction
	{
		get
		{
			switch(CurrentType)
			{
				case MarchType.AttackPVE: return false;
				case MarchType.Resource:
				case MarchType.CampPosition:
				{
					var troop = WorldMapTroops.GetIdlingTroopOnCoord(TargetX, TargetY);
					if(troop != null )
					{
						if( GameApi.Instance.Alliance == null || GameApi.Instance.Alliance.Id != troop.AllianceId )
						{
							return true;
						}
					}
					return false;
				}
				default: return true;
			}

		}
	}

	/// <summary>
	/// When the player agreed, has no shield, or the action is not hostile, troops go at once;
	/// otherwise the shield prompt runs first. A NO answer cancels; YES records agreement; other
	/// answers dispatch without it. If the server replies "unacknowledged_shield_loss", a
	/// confirmation resends with agreement set. Boost ids are captured before any prompt.
	/// </summary>
	public void ButtonSendMarch()
	{
		DisableLogging.Logger.Log("Dispatch hero: "+TakeHero+ " HasShield: "+GameApi.Instance.IsShielded+" LooseShieldOk: "+AgreedToLooseShield + " IsHostile: "+IsHostileAction);


		int[] boostData = BuildBoostData();
		if( AgreedToLooseShield || !GameApi.Instance.IsShielded || !IsHostileAction)
		{
			var request = GameApi.Instance.DispatchTroops(AgreedToLooseShield, VehicleId, TargetX, TargetY, CurrentTroopsSerialized, TakeHero, boostData).watch();

			request.OnFinished += delegate(bool success) {
				if(!success && request.Error == "unacknowledged_shield_loss")
				{
					UIViewManager.Instance.ShowModalConfirmation("ui.cancel_shield_title", "ui.cancel_shield_body", ok=>{
						if(ok)
						{
							GameApi.Instance.DispatchTroops(true, VehicleId, TargetX, TargetY, CurrentTroopsSerialized, TakeHero, boostData);
						}
					}, true);
				}
			};
		}
		else
		{
			UIViewManager.Instance.InterceptIfShielded( delegate(UIViewManager.ShieldLossOk result)
			{
				if(result != UIViewManager.ShieldLossOk.NO)
				{
					AgreedToLooseShield = result == UIViewManager.ShieldLossOk.YES;
					var request = GameApi.Instance.DispatchTroops(AgreedToLooseShield, VehicleId, TargetX, TargetY, CurrentTroopsSerialized, TakeHero, boostData).watch();
					request.OnFinished += delegate(bool success) {
						if(!success && request.Error == "unacknowledged_shield_loss")
						{
							UIViewManager.Instance.ShowModalConfirmation("ui.cancel_shield_title", "ui.cancel_shield_body", ok=>{
								if(ok)
								{
									GameApi.Instance.DispatchTroops(true, VehicleId, TargetX, TargetY, CurrentTroopsSerialized, TakeHero, boostData);
								}
							}, true);
						}
					};
				}
				else
				{
					DisableLogging.Logger.Log("Dispatch cancel");
				}
			}, false);
		}

		// Hides the view straight away, before any request or prompt finishes.
		GetComponent<UIView>().Hide();
	}

	/// <summary>
	/// Reports whether an active skill applies to the current target; unknown keys give false, and
	/// act_bountyBonus always applies.
	/// </summary>
	public bool IsActiveSkillEffective(string key)
	{
		ClickableWorldBuilding buildingTile = UIWorldMapHandler.SelectedBuilding;
		switch(key)
		{
		case "act_movementSpeed":return buildingTile != null &&
				buildingTile.GetTileType() == TileType.Enemy;

		case "act_troopsCapacity":return buildingTile != null &&
				buildingTile.GetTileType() == TileType.Enemy &&
				GameApi.Instance.GetBuildingById(this.VehicleId).Type=="vehicle_troops";

		case "act_preservationRate":return buildingTile != null &&
				buildingTile.GetTileType() == TileType.Enemy;

		// The class test reduces to a non-package building, so this holds for non-package
		// buildings whose field type is not CREDITS.
		case "act_resourceRate": return buildingTile != null &&
				buildingTile.ResourceFieldType != CALTAVIA.Network.Messages.ResourceType.CREDITS &&
				((buildingTile.IsPackage ? CALTAVIA.Network.Messages.ResourceClass.PACKAGE : CALTAVIA.Network.Messages.ResourceClass.RESOURCE) == CALTAVIA.Network.Messages.ResourceClass.RESOURCE ||
				 (buildingTile.IsPackage ? CALTAVIA.Network.Messages.ResourceClass.PACKAGE : CALTAVIA.Network.Messages.ResourceClass.RESOURCE) == CALTAVIA.Network.Messages.ResourceClass.ALLIANCE);

		case "act_bountyBonus":return true;

		case "act_resourceCombat":return buildingTile!=null &&
				buildingTile.IsResourceField &&
				buildingTile.IsPlayer &&
				buildingTile.IsOwnPlayer &&
				!buildingTile.IsInOwnAlliance;

		case "act_heroCapture":return buildingTile!=null &&
				buildingTile.IsResourceField &&
				buildingTile.IsPlayer &&
				buildingTile.IsOwnPlayer &&
				!buildingTile.IsInOwnAlliance;
		}
		return false;
	}
}
