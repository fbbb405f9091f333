/*
 * Turns a PlayerBuilding record received from the server into a client-side object by copying its
 * id, type, slot, level, name and equipment, and looks up the building's static definition in
 * GameMetaData. The object then serves level data, per-slot equipment and boost values. Dispatch
 * state and upgrade status are not read from the copied fields but fetched live from GameApi on
 * each access, so they show the current game state.
 */
using CALTAVIA.Network.Objects;
using System.Linq;
using System;

public class BuildingInstance
{
    public long Id;
    public string Type;
    public int SlotId;
    public int Level;
    public string Name;

    public BuildingDefinition Definition;
    public PlayerBuilding.SlotEntry[] Equipment;

    public BuildingInstance(PlayerBuilding playerBuilding)
    {
        Id = playerBuilding.Id;
        Type = playerBuilding.Type;
        SlotId = playerBuilding.Slot;
        Level = playerBuilding.Level;
        Name = playerBuilding.Name;
        Equipment = playerBuilding.Equipment;

        // The definition is resolved once, here; assigning Type later does not refresh it.
        Definition = GameMetaData.FindBuilding(playerBuilding.Type);
    }

    public BuildingDefinitionLevel GetLevelDefinition()
    {
        // Levels are 1-based: Level 3 reads Levels[2]. Level 0, a negative level or a level past
        // the array logs an error and falls back to the first entry.
        if (Level > 0 && Definition.Levels.Length > Level - 1)
        {
            return Definition.Levels[Level - 1];
        }

        DisableLogging.Logger.LogError("BuildingDefinitionLevel not found: Level " + Level + " - " + Type);
        return Definition.Levels[0];
    }

    public string Dispatched
    {
        get
        {
            PlayerBuilding playerBuilding;
            // Looks the building up again by Id in GameApi's current map; if it is no longer there
            // the result is null.
            GameApi.Instance.Buildings.TryGetValue(Id, out playerBuilding);
            return playerBuilding != null ? playerBuilding.Dispatched : null;
        }
    }

    public bool IsUpgrading
    {
        get
        {
            // Only the task returned for type "UpgradeBuilding" is checked, and the result is true
            // only when that task's BuildingId equals this Id.
            PlayerTask task = GameApi.Instance.GetTaskWithType("UpgradeBuilding");
            if (task != null)
            {
                CALTAVIA.Network.Objects.BuildingTask upgradeTask = CALTAVIA.Network.Objects.BuildingTask.Cast(task);
                if (upgradeTask.BuildingId == this.Id)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public string GetItemAtSlot(int slotIndex)
    {
        string itemKey = null;
        if (Equipment != null && Equipment.Length > 0)
        {
            // Takes the first entry whose Slot matches; the result is null for null or empty
            // equipment or when no slot matches.
            CALTAVIA.Network.Objects.PlayerBuilding.SlotEntry slotEntry = Array.Find(Equipment, e => e.Slot == slotIndex);
            if (slotEntry != null)
            {
                itemKey = slotEntry.Key;
            }
        }

        return itemKey;
    }

    public long GetBoosted(int slotIndex)
    {
        // 0 means no boost is recorded, which also covers null or empty equipment and an unmatched
        // slot.
        long boostUntil = 0;
        if (Equipment != null && Equipment.Length > 0)
        {
            CALTAVIA.Network.Objects.PlayerBuilding.SlotEntry slotEntry = Array.Find(Equipment, e => e.Slot == slotIndex);
            if (slotEntry != null)
            {
                boostUntil = slotEntry.Boost;
            }
        }

        return boostUntil;
    }
}
