/*
 * Base for equipment dialogs that show one item: title, quality colour, slot, level, vehicle
 * restriction and bonus labels. SetItem looks the item up by key and stores it, and ShowLevelInfo
 * reads that stored item, so SetItem must come first. The other levels of an item are found by
 * putting 1, 2, 3 and so on after the key's last underscore until a lookup fails. Both the bonus
 * order and the level table walk this series. DisplayNameArgs holds the level at index 0, the slot
 * at 1 and the quality at 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEquipmentBaseDialog : MonoBehaviour
{
    public UISprite         TitleIcon;
    public UILabel          TitleNameLabel;
    public UILabel          TitleQualityLabel;
    public UILabel          TitleLevelLabel;
    public Color[]          QualityColors;

    public UILabel          InfoSlotLabel;
    public UILabel          InfoLevelLabel;
    public UILabel          InfoVehicleLabel;
    public UILabel[]        InfoBonusLabels;

    /// <summary>
    /// Set by SetItem and read by ShowLevelInfo.
    /// </summary>
    protected ItemDefinition CurrentItem;

    public virtual void SetItem(string key)
    {
        ItemDefinition def = CurrentItem = GameMetaData.FindItem(key);

        TitleIcon.spriteName = def.SpriteName;
        TitleNameLabel.text = def.DisplayName;
        // The level is shown out of 10, for example "3 / 10".
        TitleLevelLabel.text = def.DisplayNameArgs[0] + " / 10";
        TitleQualityLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.quality_" + def.DisplayNameArgs[2]);
        // The quality number indexes QualityColors, so the array needs an entry for every quality
        // in use.
        TitleNameLabel.color = QualityColors[Convert.ToInt32(def.DisplayNameArgs[2])];

        InfoSlotLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.slot", GarnetecLocalization.GetFormattedValue("ui.equipment.slot_" + def.DisplayNameArgs[1]));
        InfoLevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.level", def.DisplayNameArgs[0] + " / 10");

        // An eqVehicle value of 1, 2 or 3 selects speed, troops or resources. An absent modifier
        // (0) or any other value shows "any".
        switch (def.GetModifierValue("eqVehicle", 0))
        {
            case 1: InfoVehicleLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.vehicle", GarnetecLocalization.GetFormattedValue("building.vehicle_speed")); break;
            case 2: InfoVehicleLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.vehicle", GarnetecLocalization.GetFormattedValue("building.vehicle_troops")); break;
            case 3: InfoVehicleLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.vehicle", GarnetecLocalization.GetFormattedValue("building.vehicle_resources")); break;
            default: InfoVehicleLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.vehicle", GarnetecLocalization.GetFormattedValue("ui.equipment.vehicle_any")); break;
        }

        FillBonus(def, InfoBonusLabels);

    }

    protected ItemModifierEntry[] ModifiersByUnlockLevel(ItemDefinition def)
    {
        // The modifiers are copied so the sort below doesn't reorder the definition's own array;
        // null modifiers give an empty array.
        ItemModifierEntry[] mods = new ItemModifierEntry[def.Modifier != null ? def.Modifier.Length : 0];

        if (def.Modifier != null)
        {
            Array.Copy(def.Modifier, mods, mods.Length);
        }

        // this collects all modifiers of all items, placing each modifier with the lowest item level it was seen on
        Dictionary<string, int> dict = new Dictionary<string, int>();
        // A key like "helmet_3" gives the prefix "helmet", and "helmet_1", "helmet_2" and so on
        // are probed. The key must contain an underscore, since Substring(0, -1) throws.
        int keySearchIndex = def.Key.LastIndexOf('_');
        string prefix = def.Key.Substring(0, keySearchIndex);
        int itemIndex = 1;
        ItemDefinition tmpDef = GameMetaData.FindItem(prefix + "_" + itemIndex);
        while (tmpDef != null)
        {
            foreach (ItemModifierEntry e in tmpDef.Modifier ?? new ItemModifierEntry[0])
            {
                // The first level that shows a key is kept; later levels never overwrite it.
                if (!dict.ContainsKey(e.Key))
                {
                    switch (e.Key)
                    {
                        case "eqSlot":
                        case "eqQuality":
                        case "eqVehicle":
                            // A continue inside this switch moves on to the next modifier, so the
                            // slot, quality and vehicle keys get no unlock level.
                            continue;
                    }
                    dict[e.Key] = itemIndex;
                }
            }
            itemIndex++;
            tmpDef = GameMetaData.FindItem(prefix + "_" + itemIndex);
        }

        // Sorts by first-unlock level, so a bonus first seen on level 1 comes before one first
        // seen on level 3. Keys not in dict count as 0 and sort first. Array.Sort is not stable,
        // so ties may reorder.
        Array.Sort(mods, (x, y) => 
        {
            int a = 0, b = 0;
            dict.TryGetValue(x.Key, out a);
            dict.TryGetValue(y.Key, out b);
            return a - b;
        });

        return mods;
    }

    protected void FillBonus(ItemDefinition def, UILabel[] labels, double multiplier = 1f)
    {
        int labelIndex = 0;

        // The labels are filled in unlock order, skipping the three bookkeeping keys.
        foreach (ItemModifierEntry e in ModifiersByUnlockLevel(def))
        {
            switch (e.Key)
            {
                case "eqSlot":
                case "eqQuality":
                case "eqVehicle":
                    continue;
            }

            if (labelIndex < labels.Length)
            {
                labels[labelIndex].text = GarnetecLocalization.GetFormattedValue("modifier." + e.Key) + " " + NumberFormatter.GetStringForModifierValue(e.Key, e.Value * multiplier);
            }
            else
            {
                // Modifiers beyond the label count are only logged, not shown, but they still
                // advance labelIndex.
                DisableLogging.Logger.LogWarning("no more Labels to display " + e.Key);
            }

            labelIndex++;
        }
        // Leftover labels are cleared so a previous item's bonuses don't linger.
        for (; labelIndex < labels.Length; labelIndex++)
        {
            labels[labelIndex].text = string.Empty;
        }
    }

    public void ShowLevelInfo()
    {
        Dictionary<string, List<string>> dict = new Dictionary<string, List<string>>();
        List<string> modsOrders = new List<string>();
        
        int keySearchIndex = CurrentItem.Key.LastIndexOf('_');
        // This prefix keeps the underscore, so prefix + index builds the same keys as
        // ModifiersByUnlockLevel.
        string prefix = CurrentItem.Key.Substring(0, keySearchIndex + 1);
        int itemIndex = 1;
        ItemDefinition def;

        while ((def = GameMetaData.FindItem(prefix + itemIndex)) != null)
        {
            // A level without modifiers adds one empty cell to every existing row so the columns
            // stay aligned.
            if (def.Modifier == null)
            {
                foreach (List<string> row in dict.Values)
                {
                    row.Add(string.Empty);
                }
            }
            foreach (ItemModifierEntry e in def.Modifier ?? new ItemModifierEntry[0])
            {
                switch (e.Key)
                {
                    case "eqSlot":
                    case "eqQuality":
                    case "eqVehicle":
                        continue;
                }

                List<string> itemLevelModifier;
                if (!dict.TryGetValue(e.Key, out itemLevelModifier))
                {
                    itemLevelModifier = new List<string>();
                    // A key first seen on level n is padded with n−1 blanks for the earlier
                    // levels; for example, first seen on level 3 gives two blanks.
                    for (int i = 1; i < itemIndex; i++)
                    {
                        itemLevelModifier.Add(string.Empty);
                    }
                    dict[e.Key] = itemLevelModifier;
                    modsOrders.Add(e.Key);
                }
                itemLevelModifier.Add(NumberFormatter.GetStringForModifierValue(e.Key, e.Value));                
            }
            itemIndex++;
        }

        string[] rowLabels = new string[modsOrders.Count];
        // Indexed as [level, row]; itemIndex − 1 is the number of levels found.
        string[,] cellData = new string[itemIndex - 1, modsOrders.Count];
        for (int j = 0; j < rowLabels.Length; j++)
        {
            rowLabels[j] = GarnetecLocalization.GetFormattedValue("modifier." + modsOrders[j]);
            for (int i = 0; i < itemIndex - 1; i++)
            {
                cellData[i, j] = dict[modsOrders[j]][i];
            }
        }

        // The current item's level is passed with the table.
        UIViewManager.Instance.LevelsTable.SetData(rowLabels, cellData, CurrentItem.DisplayNameArgs[0]).Show(false);
    }
}
