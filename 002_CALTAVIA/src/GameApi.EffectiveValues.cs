/*
 * Computes effective game values by combining base figures with percent bonuses from modifiers,
 * equipment, item boosts and active skills. It covers durations for research, building,
 * recruiting, marches and transfers, the carrying and unit capacity of vehicles, harvesting rates,
 * and the credit price of instant purchases. Most calculations add up a percent bonus, turn it
 * into a factor through GetMultiplier, and then multiply a capacity or rate by that factor or
 * divide a duration by it. Vehicle-based methods index Buildings by the vehicle id and read the
 * level definition from GameMetaData. Credit pricing builds ascending speedup tables on first use,
 * keeps them in _CACHED_ITEMS and _CACHED_SPEEDUPS, and reuses them on later calls.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GameApi : MonoBehaviour
{
	public event ResourceSnapshotHandler OnResourceSnapshot;

	public event RewardsHandler OnRewardsReceived;
	public event StringPropertyChangedHandler OnPlayerNameUpdated;
	public event PlayerInfoHandler OnPlayerInfo;


	private event ReLoginHandler OnReLogin;

	public event LoginStatusHandler OnLoginStatus;

	/// <summary>
	/// An id of zero or below counts as no alliance, so two players who both have id 0 are not in
	/// the same alliance.
	/// </summary>
	public static bool IsSameAlliance(long a, long b)
	{
		return a > 0 && a == b;
	}

	/// <summary>
	/// Reads the summed modifier value for the type and converts it through the percent overload
	/// below.
	/// </summary>
	public double GetMultiplier(ModifierType t)
	{
		return GetMultiplier(Modifiers.GetModifier(t));
	}

	// Returns a factor for a percent based modifier.
	//
	// bonusValue = 50 -> factor == 1.5
	// bonusValue = -50 -> factor == ~0.667
	//
	public double GetMultiplier(double bonusValue)
	{
		// Positive bonuses scale linearly, while negative ones divide, so the factor stays above
		// zero for any negative value; for example, -100 gives 0.5 rather than 0.
		if (bonusValue >= 0)
		{
			return (100.0 + bonusValue) / 100.0;
		}
		return 100.0 / (100.0 - bonusValue);
	}

	/// <summary>
	/// Holds the same HQ-level and world-age pairs that GetMinimumWorldAge checks as literals; that
	/// method does not read this array.
	/// </summary>
	public readonly int[,] MinimumWorldAge = new int[,] { { 22, 365 }, { 16, 192 }, { 10, 96 }, { 7, 48 } };

	/// <summary>
	/// Thresholds are tested from the highest down and the first match wins; HQ level 12 fails 22
	/// and 16, passes 10, and returns 96, while any level below 7 returns 0.
	/// </summary>
	public int GetMinimumWorldAge()
	{
		var hq = GetBuildingByKey("hq").Level;

		if (hq >= 22) return 365;
		if (hq >= 16) return 192;
		if (hq >= 10) return 96;
		if (hq >= 7) return 48;
		return 0;
	}

	public int GetEffectiveHospitalCapacity()
	{
		var capacity = Modifiers.GetModifier(ModifierType.unitRecoveryCapacity);
		var bonus = Modifiers.GetModifier(ModifierType.unitRecoveryCapacityBonus);
		// With capacity 200 and bonus 50 this gives 300; Convert.ToInt32 rounds a fractional
		// result to the nearest integer, with ties going to the even one.
		return System.Convert.ToInt32(capacity * GetMultiplier(bonus));
	}

	public long GetEffectiveResearchDuration(long duration)
	{
		// Divides the duration by the factor, so 3600 s with a 50 bonus becomes 2400 s and a -50
		// bonus stretches it to 5400 s; a half-second result rounds away from zero.
		return (long)System.Math.Round(duration / GetMultiplier(Modifiers.GetModifier(ModifierType.researchSpeedBonus)), System.MidpointRounding.AwayFromZero);
	}


	public long GetEffectiveBuildDuration(long duration)
	{
		// Uses the same scheme as research, with the construction speed bonus.
		return (long)System.Math.Round(duration / GetMultiplier(Modifiers.GetModifier(ModifierType.constructionSpeedBonus)), System.MidpointRounding.AwayFromZero);
	}


	public long GetEffectiveRecruitUnitsDuration(long duration)
	{
		// Both bonuses are added before conversion, so 20 and 30 give a factor of 1.5 rather than
		// 1.2 × 1.3.
		return (long)System.Math.Round(duration / GetMultiplier(
			Modifiers.GetModifier(ModifierType.recruitmentSpeedBonus) +
			Modifiers.GetModifier(ModifierType.unitTrainingSpeedBonus)
		), System.MidpointRounding.AwayFromZero);
	}


	public long GetEffectiveRecruitTrapsDuration(long duration)
	{
		// Uses the same scheme as research, with the trap construction speed bonus.
		return (long)System.Math.Round(duration / GetMultiplier(Modifiers.GetModifier(ModifierType.trapConstructionSpeedBonus)), System.MidpointRounding.AwayFromZero);
	}

	public long GetEffectiveTroopsResourceCapacity(Dictionary<string, int> units, long vehicleId, bool hero, CALTAVIA.Network.Messages.ResourceClass resourceClass)
	{
		// Package fields report a capacity of 1, whatever units are sent.
		if (resourceClass == CALTAVIA.Network.Messages.ResourceClass.PACKAGE)
		{
			return 1;
		}
		long cap = 0;
		foreach (var unit in units)
		{
			var def = GameMetaData.FindUnit(unit.Key);
			// Raw load is the sum of each unit's Load times its count, with every unit key looked
			// up in GameMetaData.
			cap += (long)def.Load * unit.Value;
		}
		var building = Buildings[vehicleId];
		var vehicleDef = GameMetaData.FindBuilding(building.Type);
		var vehicleLevel = vehicleDef.GetLevel(building.Level);
		double bonus = vehicleLevel.GetModifierValue(ModifierType.resourceCapacityBonus_vehicle);
		bonus += Modifiers.GetModifier(ModifierType.resourceCapacityBonus);
		bonus += GetEquipmentProperty(vehicleId, ModifierType.resourceCapacityBonus);
		// Adds the vehicle level, global and equipment bonuses into one percent; Ceiling rounds
		// any fraction up, so 333 with a 10 bonus gives 366.3, which becomes 367.
		return (long)System.Math.Ceiling(cap * GetMultiplier(bonus));
	}

	public int GetEffectiveTroopsUnitCapacity(long vehicleId, string[] boosts, bool consider_act_troopsCapacity = false)
	{
		var dummy = 0.0;
		// Discards the bonus that the full overload reports.
		return GetEffectiveTroopsUnitCapacity(vehicleId, boosts, out dummy, consider_act_troopsCapacity);
	}

	public int GetEffectiveTroopsUnitCapacity(long vehicleId, string[] boosts,out double bonus, bool consider_act_troopsCapacity)
	{
		var building = Buildings[vehicleId];
		var vehicleDef = GameMetaData.FindBuilding(building.Type);
		var vehicleLevel = vehicleDef.GetLevel(building.Level);
		// Base capacity comes from the vehicle level's unitCapacity modifier, truncated to int.
		int cap = (int)vehicleLevel.GetModifierValue(ModifierType.unitCapacity);

		bonus = Modifiers.GetModifier(ModifierType.troopsCapacityBonus);
		bonus += GetEquipmentProperty(vehicleId, ModifierType.troopsCapacityBonus);

		// The active troops-capacity skill counts only when the caller asks for it, the vehicle is
		// vehicle_troops and the skill is active.
		if(consider_act_troopsCapacity && building.Type == "vehicle_troops" && GetActiveSkill ("act_troopsCapacity", true) != null)
		{
			bonus += GetActiveSkillProperty ("act_troopsCapacity", ModifierType.act_troopsCapacityBonus);
		}

		// Only a positive total bonus is applied, so a negative total leaves the base capacity
		// unchanged; base 100 with bonus 25 gives 125.
		if (bonus > 0)
		{
			cap = (int)System.Math.Round(cap * GetMultiplier(bonus), System.MidpointRounding.AwayFromZero);
		}

		// The vehicle_speed boost is a flat number of units added after the percent step, so the
		// percent bonus does not scale it.
		if (building.Type == "vehicle_speed")
		{
			cap += (int)Modifiers.GetBoostModifier(ModifierType.vehicleSpeedTroopsCapacityBonus, GetServerTime());
		}

		return cap;
	}

	public double GetEffectiveTroopsResourceRate(long vehicleId, bool hero, string boost, CALTAVIA.Network.Messages.ResourceClass resourceClass, CALTAVIA.Network.Messages.ResourceType resourceType, int resourceLevel)
	{
		// Wraps the single boost in an array and delegates.
		return GetEffectiveTroopsResourceRate(vehicleId, hero, new []{ boost }, resourceClass, resourceType, resourceLevel);
	}

	public double GetEffectiveTroopsResourceRate(long vehicleId, bool hero, string[] boosts, CALTAVIA.Network.Messages.ResourceClass resourceClass, CALTAVIA.Network.Messages.ResourceType resourceType, int resourceLevel)
	{
		if (resourceClass == CALTAVIA.Network.Messages.ResourceClass.PACKAGE)
		{
			// Package rate falls with field level; level 2 gives 1/360.
			var harvestingRate1 = 1.0/(resourceLevel * 180.0);
			var bonus = 0.0;
			if (boosts != null)
			{
				ItemDefinition ibDef = null;
				foreach (var boost in boosts)
				{
					ibDef = GameMetaData.FindItem(boost);
					if (ibDef != null && ibDef.Modifier != null)
					{
						foreach (var entry in ibDef.Modifier)
						{
							switch (entry.Key)
							{
							// Only this boost key affects package harvesting; the continue in
							// default moves on to the next modifier entry, the same as break
							// would.
							case "dispatched_vehicleSpeedResourceRateBonus":
								bonus += entry.Value;
								break;

							default:
								continue;
							}
						}
					}
				}
			}
			return harvestingRate1 * GetMultiplier(bonus);
		}

		if (resourceClass == CALTAVIA.Network.Messages.ResourceClass.PVE)
		{
			// PVE fields skip the rate lookup and all bonuses and report positive infinity.
			return double.PositiveInfinity;
		}

		// Junkyard fields read their own rate table; every other class uses the normal resource
		// rates.
		var rates = resourceClass == CALTAVIA.Network.Messages.ResourceClass.JUNKYARD ? Config.JUNKYARD_RATES : Config.RESOURCE_RATES;
		var resourceRates = rates[resourceType];

		// The level is 1-based, so level 3 reads resourceRates[2]; a level beyond the table, or no
		// table for this resource type, yields 0.
		var harvestingRate = resourceRates != null ? ( resourceRates.Length < resourceLevel ? 0 : resourceRates[resourceLevel - 1] ) : 0;

		var bonusRate = 0.0;
		// Credits harvest at the base rate with no bonus, so the vehicle is looked up only for
		// other resource types.
		if (resourceType != CALTAVIA.Network.Messages.ResourceType.CREDITS)
		{
			ItemDefinition ibDef = null;

			var building = Buildings[vehicleId];
			var vehicleDef = GameMetaData.FindBuilding(building.Type);
			var vehicleLevel = vehicleDef.GetLevel(building.Level);

			// equipment modifiers
			bonusRate += GetEquipmentProperty(vehicleId, ModifierType.resourceRateBonus);

			// country bonus: research, boosts
			bonusRate += Modifiers.GetResearchModifier(ModifierType.resourceRateBonus, 0);
			bonusRate += Modifiers.GetBoostModifier(ModifierType.resourceRateBonus, 0);

			// vehicle bonus
			bonusRate += Modifiers.GetEndgameModifier(ModifierType.resourceRateBonus, 0);
			bonusRate += vehicleLevel.GetModifierValue(ModifierType.resourceRateBonus_vehicle);

			// hero modifier
			if (hero)
			{
				bonusRate += Modifiers.GetHeroModifier(ModifierType.harvestingSpeedBonus, 0);
			}

			// The active resource-rate skill applies whatever the vehicle type.
			if (GetActiveSkill ("act_resourceRate", true) != null)
			{
				bonusRate += GetActiveSkillProperty ("act_resourceRate", ModifierType.act_resourceRateBonus);
			}

			if (boosts != null)
			{
				foreach (var boost in boosts)
				{
					ibDef = GameMetaData.FindItem(boost);
					if (ibDef != null && ibDef.Modifier != null)
					{
						foreach (var entry in ibDef.Modifier)
						{
							switch (entry.Key)
							{
							// Each dispatched boost counts only for the matching vehicle type: the
							// transport key for vehicle_resources and the troops key for
							// vehicle_troops.
							case "dispatched_vehicleTransportResourceRateBonus":
								if (building.Type == "vehicle_resources")
								{
									bonusRate += entry.Value;
								}
								break;
							case "dispatched_vehicleTroopsResourceRateBonus":
								if (building.Type == "vehicle_troops")
								{
									bonusRate += entry.Value;
								}
								break;

							default:
								continue;
							}
						}
					}
				}
			}
		}

		// A base rate of 10 with a 40 bonus gives 14; a zero base rate stays zero.
		return harvestingRate * GetMultiplier(bonusRate);
	}

	public long GetResourceTransferDuration(int fromX, int fromY, int toX, int toY)
	{
		// Distance 5 with SPEED_TRANSFER 60 and a trade bonus of 20 gives 300 / 1.2 = 250;
		// Mathf.Round sends ties to the even integer.
		return (long)Mathf.Round(GridDistance(fromX, fromY, toX, toY) * Config.SPEED_TRANSFER / (float) GetMultiplier(Modifiers.GetModifier(ModifierType.tradeSpeedBonus)));
	}

	public long GetSpyOperationDuration(int fromX, int fromY, int toX, int toY)
	{
		// Spy trips use the fixed per-distance speed with no bonus.
		return (long)Mathf.Round(GridDistance(fromX, fromY, toX, toY) * Config.SPEED_SPY);
	}

	public long GetTroopsDuration(int fromX, int fromY, int toX, int toY, Dictionary<string, int> units, int vehicleId, bool hero, string[] boosts, bool consider_act_movementSpeed = false)
	{
		// The slowest unit sets the march; 0 marks that nothing is chosen yet, and units with a
		// count of 0 are ignored.
		int minSpeed = 0;
		foreach (var entry in units)
		{
			if (entry.Value > 0)
			{
				var unit = GameMetaData.FindUnit(entry.Key);
				if (minSpeed == 0 || unit.Speed < minSpeed)
				{
					minSpeed = unit.Speed;
				}
			}
		}

		// The chosen Speed indexes TROOPS_SPEED, and the value read is time per grid unit; if no
		// unit has a positive count, index 0 is read.
		double speed = Config.TROOPS_SPEED[minSpeed];
		var bonusSpeed = 0.0;

		var building = Buildings[vehicleId];
		var vehicleDef = GameMetaData.FindBuilding(building.Type);
		var vehicleLevel = vehicleDef.GetLevel(building.Level);

		// level modifiers
		double vehicleLevelBonus = vehicleLevel.GetModifierValue(ModifierType.movementSpeedBonus_vehicle);
		// The vehicle value holds 100 plus the percent, so 120 adds 20, and a value of 0 or less
		// adds nothing.
		if (vehicleLevelBonus > 0)
		{
			bonusSpeed += vehicleLevelBonus - 100;
		}

		// boosts
		if (boosts != null)
		{
			ItemDefinition ibDef = null;
			foreach (var boost in boosts)
			{
				// Null entries in the boost array are skipped.
				ibDef = boost == null ? null : GameMetaData.FindItem(boost);
				if (ibDef != null && ibDef.Modifier != null)
				{
					foreach (var entry in ibDef.Modifier)
					{
						switch (entry.Key)
						{
						case "dispatched_movementSpeedBonus":
							bonusSpeed += entry.Value;
							break;
						case "dispatched_vehicleSpeedMovementBonus":
							if (building.Type == "vehicle_speed")
							{
								bonusSpeed += entry.Value;
							}
							break;
						case "dispatched_vehicleTroopsMovementBonus":
							if (building.Type == "vehicle_troops")
							{
								bonusSpeed += entry.Value;
							}
							break;

						default:
							continue;
						}
					}
				}
			}
		}

		// All sources add into one percent before a single conversion.
		bonusSpeed += Modifiers.GetBoostModifier(ModifierType.movementSpeedBonus, 0);
		bonusSpeed += Modifiers.GetResearchModifier(ModifierType.movementSpeedBonus, 0);
		bonusSpeed += Modifiers.GetVipModifier(ModifierType.movementSpeedBonus, 0);
		bonusSpeed += Modifiers.GetEndgameModifier(ModifierType.movementSpeedBonus, 0);
		// equipment:
		bonusSpeed += GetEquipmentProperty(vehicleId, ModifierType.movementSpeedBonus);

		// apply bonus
		speed /= GetMultiplier(bonusSpeed);

		// The skill is applied as a separate factor, so it compounds with the others: bonuses of
		// 50 and a skill of 50 divide by 2.25, not 2.
		if (consider_act_movementSpeed && GetActiveSkill ("act_movementSpeed", true) != null)
		{
			speed /= GetMultiplier(GetActiveSkillProperty ("act_movementSpeed", ModifierType.act_movementSpeedBonus));
		}

		var distance = GridDistance(fromX, fromY, toX, toY);
		// Distance 10 at 30 per grid unit gives a duration of 300.
		var duration = (long)Mathf.Round((float)(distance * speed));
		return duration;
	}

	/// <summary>
	/// Straight-line Euclidean distance between grid cells, computed in float.
	/// </summary>
	private float GridDistance(int x1, int y1, int x2, int y2)
	{
		float dx = x1 - x2;
		float dy = y1 - y2;
		return Mathf.Sqrt(dx * dx + dy * dy);
	}

	public void GetResourceFieldCapacity(ClickableWorldBuilding resourceData, MapTroop troopsData, CALTAVIA.Network.Messages.TroopsInfo.EventData troopsInfo, out long t0, out int v0, out long t1, out int v1)
	{
        v0 = resourceData.ResourcesLeft;
        // Describes the field as two points: v0 resources at the troops' start time and, at their
        // end time, v0 minus their capacity, floored at 0, so 500 left against a capacity of 800
        // gives 0.
        v1 = System.Math.Max(0, v0 - troopsInfo.ResourceCapacity);
        t0 = troopsData.StartTime;
        t1 = troopsData.EndTime;
    }

	/// <summary>
	/// Adds the price of skipping the time to the price of covering each missing resource.
	/// </summary>
	public int GetCreditsForInstantBuy(int durationSeconds, params RequirementResult[] costs)
	{
		var creditsForSeconds = GetCreditsForSeconds(durationSeconds);
		var creditsForCosts = GetCreditsForCosts(costs);
		return creditsForSeconds + creditsForCosts;
	}

	public int GetCreditsForCosts(params RequirementResult[] costs)
	{
		var credits = 0;
		foreach (var cost in costs)
		{
			credits += GetCreditsForCost(cost);
		}
		return credits;
	}

	public int GetCreditsForCost(RequirementResult cost)
	{
		var credits = 0;
		List<int[]> speedups = null;
		// The cache entry is stored before it is filled, so an unsupported key keeps an empty
		// list, costs 0 credits, and logs the warning only on its first lookup.
		if (_CACHED_ITEMS == null)
		{
			_CACHED_ITEMS = new Dictionary<string, List<int[]>>();
		}
		if (!_CACHED_ITEMS.TryGetValue(cost.Key, out speedups))
		{
			speedups = new List<int[]>();
			_CACHED_ITEMS[cost.Key] = speedups;
			// AttackBoost marks that no item type matched the key.
			ItemTypes itemType = ItemTypes.AttackBoost;
			switch (cost.Key)
			{
			case "TYPE_1":
				itemType = ItemTypes.TYPE_1;
				break;
			case "TYPE_2":
				itemType = ItemTypes.TYPE_2;
				break;
			case "TYPE_3":
				itemType = ItemTypes.TYPE_3;
				break;
			case "TYPE_4":
				itemType = ItemTypes.TYPE_4;
				break;
			case "TYPE_5":
				itemType = ItemTypes.TYPE_5;
				break;
			case "final_upgrade":
				itemType = ItemTypes.WorkersHelmet;
				break;
			default:
				Debug.LogWarning("unsupported costs "+cost.Type+"."+cost.Key);
				break;
			}

			if (itemType != ItemTypes.AttackBoost)
			{
				foreach (var item in GameMetaData.FindAllItems(itemType))
				{
					if (item.PremiumCost > 0)
					{
						if (itemType == ItemTypes.WorkersHelmet)
						{
							// flat duration of 1h per helmet
							speedups.Add(new [] { 1, item.PremiumCost });
						}
						else
						{
							// The amount each item covers comes from its modifier named after the
							// cost key.
							speedups.Add(new [] { (int)item.FindModifier(cost.Key).Value, item.PremiumCost });
						}
					}
				}
				// Sorting by amount ascending lets the loop below find the smallest item that
				// covers what is left.
				speedups.Sort(delegate(int[] a, int[] b) { return a[0] - b[0]; });
			}
		}
		var missing = cost.Missing;
		if (speedups.Count > 0)
		{
			int[] speedup = null;
			// Picks the first item whose amount covers what is missing, or else the largest, and
			// buys it at least once; with items 100@5 and 1000@30 and 2500 missing, it buys 2 ×
			// 1000 for 60 credits, then 1 × 1000 for the remaining 500, for 90 in total.
			while (missing > 0)
			{
				foreach (var boost in speedups)
				{
					speedup = boost;
					if (speedup[0] >= missing)
					{
						break;
					}
				}
				var count = System.Math.Max(1, Mathf.FloorToInt(missing / (float)speedup[0]));
				missing -= count * speedup[0];
				credits += count * speedup[1];
				DisableLogging.Logger.Log(cost.Type+"."+cost.Key+"="+cost.Missing+" buy "+count+" x "+speedup[0]+" @ "+speedup[1]);
			}
		}

		return credits;
	}

	public int GetCreditsForSeconds(int durationSeconds)
	{
		List<int[]> speedups = _CACHED_SPEEDUPS;
		if (_CACHED_SPEEDUPS == null)
		{
			speedups = _CACHED_SPEEDUPS = new List<int[]>();
			foreach (var item in GameMetaData.FindAllItems(ItemTypes.SpeedUp))
			{
				if (item.PremiumCost > 0)
				{
					// Item amounts are stored in seconds, converted from speedupMinutes.
					speedups.Add(new [] { (int)(item.FindModifier("speedupMinutes").Value * 60), item.PremiumCost });
				}
			}
			speedups.Sort(delegate(int[] a, int[] b) { return a[0] - b[0]; });
		}
		var credits = 0;

		// Works greedily from the largest item, buying whole counts of each; with items 300 s@1
		// and 3600 s@10, a duration of 4000 s buys 1 × 3600 and 1 × 300.
		for (var i = speedups.Count - 1; durationSeconds > 0 && i >= 0; i--)
		{
			var speedup = speedups[i];
			var count = durationSeconds / speedup[0];
			durationSeconds -= count * speedup[0];
			credits += count * speedup[1];
		}

		// Any remainder below the smallest item costs one smallest item, so the 100 s left above
		// raises the total to 12; a zero duration or an empty table costs 0.
		if (durationSeconds > 0 && speedups.Count > 0)
		{
			credits += speedups[0][1];
		}

		return credits;
	}

	public static float GetTroopsProgress(long start, long end, long progressTime, double progressValue, long now)
	{
		// Progress is measured from the later of start and the last reported progress time.
		var s = start <= progressTime ? progressTime : start;
		var fromNow = (float)(now - s);
		var fromStart = (float)(end - s);
		var p = (float)progressValue;
		// Scales the remaining fraction by elapsed time; progress 0.4 at the halfway point of the
		// window gives 0.4 + 0.6 × 0.5 = 0.7, and the result is not clamped.
		p += (1-p) * (fromNow / fromStart);
		return p;
	}

	public Vector2 GetEstimatedTroopsPosition(CALTAVIA.Network.Objects.PlayerTroops troops, long now)
	{
		Vector2 source, target;
		// Returning troops move from their position to the city, while harvesting, camping or
		// stationed troops stay where they are.
		if (troops.Action == "RETURNING")
		{
			source = new Vector2(troops.X, troops.Y);
			target = new Vector2(PlayerCity.X, PlayerCity.Y);
		}
		else if (troops.Action == "HARVESTING" || troops.Action == "CAMPING" || troops.Action == "STATIONED")
		{
			target = new Vector2(troops.X, troops.Y);
			source = target;
		}
		else
		{
			// Any other action is treated as a march from the city to the troops' target.
			target = new Vector2(troops.X, troops.Y);
			source = new Vector2(PlayerCity.X, PlayerCity.Y);
		}
		var p = GetTroopsProgress(troops.Start, troops.End, troops.ProgressTime, troops.Progress, now);
		// Vector2.Lerp clamps p to the range 0 to 1, so an overdue march stops at its target.
		return Vector2.Lerp(source, target, p);
	}

	public string LocalizedEndgameGoalName(int id)
	{
		// An unknown goal id gives "?"; otherwise the goal key selects the localization entry.
		var goal = Instance.GetEndgameGoal(id);
		if (goal != null)
		{
			return GarnetecLocalization.GetFormattedValue("endgame.goal." + goal.Key);
		}
		return "?";
	}

	public static long ParsePlayerId(string gameToken)
	{
		// Reads the part before the first colon as hexadecimal, so "1a:…" gives 26; a token with
		// no colon is parsed whole.
		return System.Convert.ToInt64(gameToken.Split (new char[] {':'}) [0], 16);
	}

	public event GenericHandler<int> OnBlackmailingTaxUpdated;
	public event GenericHandler<long[]> OnBlackmailingRelationsUpdated;

	public event BoostHandler OnBoostUpdated;
	public event BoostHandler OnBoostRemoved;

	public event BuildingHandler OnBuildingUpdated;
	public event BuildingHandler OnBuildingRemoved;

	// face book
	public event StringPropertyChangedHandler OnFacebookAccessToken;

	public event HeroXpHandler OnHeroPortraitUpdated;
	public event ReportAddedHandler OnForeignReport;

}
