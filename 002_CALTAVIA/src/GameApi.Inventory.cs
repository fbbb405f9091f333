/*
 * Exposes the local player's state to the rest of the game through the static Instance: city,
 * inventory, cooldowns, units, resources and currencies, mostly read from private fields that
 * other handlers fill in. Values that depend on the player status fall back to 0 or an empty
 * resource info until that status exists. On top of this it counts units by category, trap status
 * or location, and checks build requirements against current holdings. It also decides which units
 * are unlocked and finds vehicles among six fixed building slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;


using UnityEngine;


using DisableLogging;


public partial class GameApi : MonoBehaviour
{
    public static GameApi Instance { get; private set; }

    public ConnectionStatusType ConnectionStatus { get { return _ConnectionStatus; } }

    public string PlayerName {get{return _PlayerName;}}

    public long PlayerId {get{return _UserId;}}

    public HashSet<TagType> Tags { get; private set; }

    public PlayerCity PlayerCity { get { return _PlayerCity; } }

    public Dictionary<string, int> Inventory { get { return _Inventory; } }
    public Dictionary<string, long> Cooldowns { get { return _Cooldowns; } }

    /// <summary>
    /// A missing key yields 0, since TryGetValue leaves the out value at its default.
    /// </summary>
    public long GetItemCooldown(string key)
    {
        var value = 0L;
        _Cooldowns.TryGetValue(key, out value);
        return value;
    }

    public Dictionary<string, int> Units { get { return _Units; } }

    /// <summary>
    /// Until _PlayerStatus is set, these return _ResourceInfoVoid instead of computing a value.
    /// </summary>
    public ResourceInfo ResourceType1 { get { return _PlayerStatus != null ? ComputeResourceInfo(ResourceType.TYPE_1) : _ResourceInfoVoid; } }
    public ResourceInfo ResourceType2 { get { return _PlayerStatus != null ? ComputeResourceInfo(ResourceType.TYPE_2) : _ResourceInfoVoid; } }
    public ResourceInfo ResourceType3 { get { return _PlayerStatus != null ? ComputeResourceInfo(ResourceType.TYPE_3) : _ResourceInfoVoid; } }
    public ResourceInfo ResourceType4 { get { return _PlayerStatus != null ? ComputeResourceInfo(ResourceType.TYPE_4) : _ResourceInfoVoid; } }
    public ResourceInfo ResourceType5 { get { return _PlayerStatus != null ? ComputeResourceInfo(ResourceType.TYPE_5) : _ResourceInfoVoid; } }

    public string ServerId { get; private set; }

    public int WorldId { get; private set; }

    /// <summary>
    /// Shield is compared against server time, so the flag turns off by itself once that time
    /// passes, with no message needed.
    /// </summary>
    public bool IsShielded { get { return _PlayerCity != null && _PlayerCity.Shield > GetServerTime(); } }
    public bool IsHolidayShielded { get { return _PlayerCity != null && _PlayerCity.Shield > GetServerTime() && _PlayerCity.Holiday; } }
    /// <summary>
    /// Falls back to WorldId when there is no city or when the city's WorldId is 0.
    /// </summary>
    public int CityWorldId { get { return _PlayerCity != null && _PlayerCity.WorldId != 0 ? _PlayerCity.WorldId : WorldId; } }

    public string WorldName { get; private set; }

    public ResourceInfo GetResourceInfoByType(ResourceType type)
    {
        if (type == ResourceType.TYPE_1) return ResourceType1;
        if (type == ResourceType.TYPE_2) return ResourceType2;
        if (type == ResourceType.TYPE_3) return ResourceType3;
        if (type == ResourceType.TYPE_4) return ResourceType4;
        if (type == ResourceType.TYPE_5) return ResourceType5;

        // Any other value falls back to TYPE_1, whereas ResourceCountByType returns 0 in the same
        // case.
        return ResourceType1;
    }

    public int GetUnitCount(string key)
    {
        if (Units.ContainsKey(key))
        {
            return Units[key];
        }
        return 0;
    }

    /// <summary>
    /// Trap units are left out even when their category matches.
    /// </summary>
    public int GetUnitCountByCategory(UnitCategory category)
    {
        var sum = 0;

        foreach (var current in Units)
        {
            if (!GameMetaData.FindUnit(current.Key).Trap && GameMetaData.FindUnit(current.Key).Category == category)
            {
                sum += current.Value;
            }
        }
        return sum;
    }

    public int GetTrapCount()
    {
        var sum = 0;

        foreach (var current in Units)
        {
            if (GameMetaData.FindUnit(current.Key).Trap)
            {
                sum += current.Value;
            }
        }
        return sum;
    }

    /// <summary>
    /// With traps true, only trap units held in Units are summed and the other flags are ignored.
    /// Otherwise it sums the player's own non-trap units, then optionally every unit in dispatched
    /// troops (not filtered for traps), then the injured count. Example: Units with 10 of a
    /// non-trap unit and 4 traps, plus one troop of 5, gives 15 with includeTroops true and 4 with
    /// traps true.
    /// </summary>
    public int GetUnitCountTotal(bool traps, bool includeOwn = true, bool includeTroops = false, bool includeHospital = false)
    {
        int sum = 0;

        if (!traps)
        {
            if (includeOwn)
            {
                foreach (var current in Units)
                {
                    if (!GameMetaData.FindUnit(current.Key).Trap)
                    {
                        sum += current.Value;
                    }
                }
            }

            if (includeTroops)
            {
                foreach (var playerTroop in Troops)
                {
                    // Troops whose Units map is null add nothing.
                    if (playerTroop.Value.Units != null)
                        foreach (var unit in playerTroop.Value.Units)
                        {
                            sum += unit.Value;
                        }
                }
            }

            if(includeHospital)

            {
                sum += InjuredCount;
            }
        }
        else
        {
            foreach (var current in Units)
            {
                if (GameMetaData.FindUnit(current.Key).Trap)
                {
                    sum += current.Value;
                }
            }
        }
        return sum;
    }



    public long Power { get { return _PlayerStatus != null ? _PlayerStatus.Power : 0; } }

    public long Credits { get { return _PlayerStatus != null ? _PlayerStatus.Credits : 0; } }

    public int Chips { get { return _PlayerStatus != null ? _PlayerStatus.Chips : 0; } }

    public int Loyalty { get { return _PlayerStatus != null ? _PlayerStatus.Loyalty : 0; } }

    /// <summary>
    /// Fills Have from the current state for the requirement type and reports Missing as Required
    /// minus Have, which goes negative on a surplus. For example, a BUILDING_LEVEL need of 3
    /// against a best matching building at level 5 gives Missing -2. Unknown types or keys leave
    /// Have at 0.
    /// </summary>
    public RequirementResult CheckRequirement(BuildRequirements requirement)
    {
        long requiredCount = requirement.Count;
        long currentCount = 0;

        switch (requirement.Type)
        {
            case BuildRequirementType.RESOURCE:
                switch (requirement.Key)
                {
                    case "TYPE_1":
                        // Resource amounts come from ResourceSnapshot, not from the ResourceType
                        // properties.
                        currentCount = ResourceSnapshot.Type1.Value;
                        break;
                    case "TYPE_2":
                        currentCount = ResourceSnapshot.Type2.Value;
                        break;
                    case "TYPE_3":
                        currentCount = ResourceSnapshot.Type3.Value;
                        break;
                    case "TYPE_4":
                        currentCount = ResourceSnapshot.Type4.Value;
                        break;
                    case "TYPE_5":
                        currentCount = ResourceSnapshot.Type5.Value;
                        break;
                    case "final_upgrade":
                        currentCount = GameApi.Instance.GetInventoryItemCount("final_upgrade");
                        break;
                }
                break;

            case BuildRequirementType.BUILDING_LEVEL:
                // Several buildings can share a type, so the highest level among them is the one
                // that counts.
                foreach (var current in _Buildings.Values)
                {
                    if (current.Type == requirement.Key)
                    {
                        currentCount = Math.Max(currentCount, current.Level);
                    }
                }
                break;

            case BuildRequirementType.TASK_AVAILABLE:
                // Have becomes 1 when no matching task runs and 0 otherwise; upgrade and demolish
                // tasks are counted together, so either one running leaves both requirements
                // unmet.
                if (requirement.Key == "UpgradeBuilding" || requirement.Key == "DemolishBuilding")
                {
                    currentCount = Math.Max(0, 1 - NumberOfTasksRunningWithTypes("UpgradeBuilding", "DemolishBuilding"));
                }
                else
                {
                    currentCount = Math.Max(0, 1 - NumberOfTasksRunningWithTypes(requirement.Key));
                }
                break;

            case BuildRequirementType.HERO_SKILL:
                if (Hero.Skills.ContainsKey(requirement.Key))
                {
                    currentCount = Hero.Skills[requirement.Key];
                }
                break;

            case BuildRequirementType.RESEARCH_LEVEL:
                if (Research.ContainsKey(requirement.Key))
                {
                    currentCount = Research[requirement.Key];
                }
                break;
            case BuildRequirementType.ACTIVE_SKILL:
                // Unlocked counts as 1 and locked as 0, so a Count of 1 is met by unlocking.
                currentCount = IsActiveSkillUnlocked(requirement.Key) ? 1 : 0;
                break;
        }

        return new RequirementResult
        {
            Type = requirement.Type,
            Key = requirement.Key,
            Required = requiredCount,
            Have = currentCount,
            Missing = requiredCount - currentCount
        };
    }

    public long ResourceCountByType(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.TYPE_1:
                return ResourceType1.Value;
            case ResourceType.TYPE_2:
                return ResourceType2.Value;
            case ResourceType.TYPE_3:
                return ResourceType3.Value;
            case ResourceType.TYPE_4:
                return ResourceType4.Value;
            case ResourceType.TYPE_5:
                return ResourceType5.Value;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Each Units key is turned into its definition through GameMetaData.FindUnit, and its count is
    /// kept.
    /// </summary>
    public Dictionary<UnitDefinition, int> GetUnitInventory()
    {
        var result = new Dictionary<UnitDefinition, int>();
        foreach (var item in Units)
        {
            DisableLogging.Logger.Log("Adding " + item.Key);
            result.Add(GameMetaData.FindUnit(item.Key), item.Value);
        }
        return result;
    }

    public int GetInventoryItemCount(string key)
    {
        if (Inventory.ContainsKey(key))
        {
            return Inventory[key];
        }
        return 0;
    }

    /// <summary>
    /// The order of the checks matters. "anti_void_1" is always unlocked, other "anti_" keys need a
    /// research entry even when they end in "_1", any other key ending in "_1" is unlocked, and the
    /// rest need research. For example, "anti_x_1" needs research while "x_1" does not.
    /// </summary>
    public bool UnitIsUnlocked(string key)
    {
        if (key == "anti_void_1")
        {
            return true;
        }
        if (key.StartsWith("anti_"))
        {
            return Research.ContainsKey(key);
        }

        if (key.EndsWith("_1"))
        {
            return true;
        }
        return Research.ContainsKey(key);

    }

    /// <summary>
    /// Skips empty slots and vehicles with no Dispatched id, and returns the first match or null.
    /// </summary>
    public BuildingInstance GetVehicleByDispatchedId(string id)
    {
        foreach (var v in GetAllVehicles())
            if (v != null && !string.IsNullOrEmpty(v.Dispatched) && v.Dispatched == id)
                return v;

        return null;
    }

    /// <summary>
    /// Reads slots 53 through 58 in order; entries can be null, which GetVehicleByDispatchedId
    /// allows for.
    /// </summary>
    public List<BuildingInstance> GetAllVehicles()
    {
        var result = new List<BuildingInstance>();
        result.Add(GetBuildingAtSlotId(53));
        result.Add(GetBuildingAtSlotId(54));
        result.Add(GetBuildingAtSlotId(55));
        result.Add(GetBuildingAtSlotId(56));
        result.Add(GetBuildingAtSlotId(57));
        result.Add(GetBuildingAtSlotId(58));
        return result;
    }

    public string Region { get; private set; }
}
