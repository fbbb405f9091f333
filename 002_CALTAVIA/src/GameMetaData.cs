/**
  * MetaData repository
  */
using System;
using System.Collections.Generic;

using UnityEngine;
using DisableLogging;
using Logger = DisableLogging.Logger;

/// <summary>
/// Static store of game definitions. Every field is static, and the Find methods read the lists
/// directly. Each list must be assigned before its Find method runs, because foreach or FindAll
/// over a null list throws NullReferenceException.
/// </summary>
public class GameMetaData
{
    static GameMetaData()
    {
    }

    /* static data models */
    public static bool Initialized;
    /// <summary>
    /// Filled by Initialize with every BuildingDefinition asset under the Resources path
    /// Meta/Buildings.
    /// </summary>
    public static List<BuildingDefinition> AllBuildings;
    public static List<UnitDefinition> AllUnits;

    // Definitions for items
    public static Dictionary<string, ItemDefinition> ItemTable;
    /// <summary>
    /// Same list object as the Items of the ItemDefinitions asset that Initialize loads; ItemTable
    /// indexes these entries by Key.
    /// </summary>
    public static List<ItemDefinition> AllItems;

    // Definition list for research (Mobile) and heroDevelopment (Desktop)
    public static List<ResearchDefinition> AllResearchEntries;
    public static List<ResearchDefinition> AllHeroSkills; // Desktop
    public static List<ResearchDefinition> AllActiveSkills; // Mobile

    public static List<EventDefinition> AllEvents;
    public static VipDefinition VipLevels;
    public static EndgameGoalDefinitions Endgame;


    /* query functions */

    public static BuildingDefinition FindBuilding(string id)
    {
        // Linear scan in list order; the first definition with an equal Id wins, and null means no
        // match.
        foreach (var building in AllBuildings)
        {
            if (building.Id == id)
                return building;
        }
        return null;
    }

    public static List<BuildingDefinition> FindAllBuildings(BuildingCategory category)
    {
        // FindAll returns a new list, which is empty rather than null when no building has the
        // category.
        return AllBuildings.FindAll(item => item.Category == category);
    }

    public static UnitDefinition FindUnit(string key)
    {
        foreach (var unit in AllUnits)
        {
            if (unit.Key == key)
                return unit;
        }
        return null;
    }

    /// <summary>
    /// Dictionary lookup by Key. A missing key logs a warning and returns null, while a null key
    /// makes TryGetValue throw ArgumentNullException.
    /// </summary>
    public static ItemDefinition FindItem(string key)
    {
        ItemDefinition item = null;

        if (!ItemTable.TryGetValue(key, out item))
            Logger.LogWarning("No such ItemDefinition: " + key);

        return item;
    }

    public static List<ItemDefinition> FindAllItems(ItemTypes type)
    {
        return AllItems.FindAll(i => i.ItemType == type);
    }

    public static List<ItemDefinition> FindAllItems(ItemUseTypes useType)
    {
        return AllItems.FindAll(i => i.UsageType == useType);
    }

    public static List<ResearchDefinition> FindResearchByCategory(ResearchCategory category)
    {
        return AllResearchEntries.FindAll(i => i.Category == category);
    }

    public static ResearchDefinition FindResearch(string key)
    {
        foreach (var definition in AllResearchEntries)
        {
            if (definition.Key == key)
                return definition;
        }
        return null;
    }
    /// <summary>
    /// Stops at the first entry whose Key matches and returns whatever its GetLevel gives for that
    /// level; this method returns null itself only when no key matches.
    /// </summary>
    public static ResearchLevelDefinition FindResearch(string key, int level)
    {
        foreach (var definition in AllResearchEntries)
        {
            if (definition.Key == key)
                return definition.GetLevel(level);
        }
        return null;
    }

    /// <summary>
    /// Same scan as FindResearch but over AllHeroSkills, with a warning logged when nothing
    /// matches.
    /// </summary>
    public static ResearchDefinition FindHeroSkill(string key)
    {
        foreach (var definition in AllHeroSkills)
        {
            if (definition.Key == key)
                return definition;
        }
        Logger.LogWarning("FindHeroSkill returned null for key " + key + "!");
        return null;
    }

    /// <summary>
    /// Only the first level of the matching skill is returned; a matching skill with no levels
    /// makes the index throw.
    /// </summary>
    public static ResearchLevelDefinition FindActiveSkill(string key)
    {
        foreach (var definition in AllActiveSkills)
            if (definition.Key == key)
                return definition.Levels[0];

        Logger.LogWarning("FindActiveSkill returned null for key " + key + "!");
        return null;
    }

    public static EventDefinition FindEvent(string key)
    {
        foreach (var ev in AllEvents)
        {
            if (ev.Key == key)
                return ev;
        }
        return null;
    }

    /// <summary>
    /// Loads buildings, units, items, research, hero skills, VIP levels and endgame goals from
    /// Resources in that order and logs each count; AllActiveSkills and AllEvents are not assigned
    /// here.
    /// </summary>
    [Obsolete("see UILoadingScreenProgress")]
    public static void Initialize()
    {
        float now = Time.realtimeSinceStartup;
        Logger.Log("Loading...");

        AllBuildings = new List<BuildingDefinition>(Resources.LoadAll<BuildingDefinition>("Meta/Buildings"));
        Logger.Log("Prefetched " + AllBuildings.Count + " buildings.");

        AllUnits = new List<UnitDefinition>(Resources.LoadAll<UnitDefinition>("Meta/Units"));
        Logger.Log("Prefetched " + AllUnits.Count + " units.");

        AllItems = Resources.Load<ItemDefinitions>("Meta/Items/allItems").Items;
        ItemTable = new Dictionary<string, ItemDefinition>();
        foreach (ItemDefinition item in AllItems)
        {
            // Add throws ArgumentException on a repeated key, so two items sharing a name stop
            // loading before the item count is logged and before research, skills, VIP and endgame
            // data are read.
            ItemTable.Add(item.Key, item);
        }
        Logger.Log("Prefetched " + AllItems.Count + " items.");

        // load research
        AllResearchEntries = new List<ResearchDefinition>(Resources.LoadAll<ResearchDefinition>("Meta/Research"));
        Logger.Log("Prefetched " + AllResearchEntries.Count + " research entries.");

        AllHeroSkills = new List<ResearchDefinition>(Resources.LoadAll<ResearchDefinition>("Meta/HeroSkills"));
        Logger.Log("Prefetched " + AllHeroSkills.Count + " hero skill entries.");

        VipLevels = Resources.Load<VipDefinition>("Meta/Vip/VipDb");
        // Resources.Load returns null when the asset is missing, so a missing VipDb throws here
        // when Levels is read.
        Logger.Log("Prefetched " + VipLevels.Levels.Length + " vip levels.");

        Endgame = Resources.Load<EndgameGoalDefinitions>("Meta/Endgame/GoalsDb");
        Logger.Log("Prefetched " + Endgame.Goals.Length + " endgame goal definitions.");

        // Elapsed real time is converted from seconds to milliseconds, so 0.1234 s logs as
        // "123.40ms".
        Logger.Log(string.Format("Finished loading data in {0:0.00}ms !", (Time.realtimeSinceStartup - now) * 1000));

    }

}
