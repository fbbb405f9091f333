/*
 * Serializable item definitions, each with a list of modifier key/value entries. Derived
 * properties give localized names, sprite names, store visibility and the boosts of legend items.
 * Display texts are built by wrapping DisplayNameArgs as LocalizableString objects and passing
 * them to the localization lookup. Most legend properties read the Modifier array and the item
 * name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class ItemModifierEntry
{
    public string Key;
    public double Value;
}

[Serializable]
public class ItemDefinition
{
    public string name;
    public string RawDisplayName;
    public int[] DisplayNameArgs;
    public int SortIndex;
    public ItemInventoryCategory Category;
    public ItemTypes ItemType;
    public ItemUseTypes UsageType;
    public int PremiumCost;
    public int AllianceCreditsCost;
    public ItemModifierEntry[] Modifier;

    /** General, extractor's interface. **/

    public string Key
    {
        // Key is simply the serialized name field, which is also what ItemTable is keyed by.
        get { return name; }
    }

    public string DisplayName
    {
        get
        {
            return GarnetecLocalization.GetFormattedValue(RawDisplayName, LocalizationArgs);
        }
    }

    public string RawDescription
    {
        get
        {
            // The description key is the display-name key with "_description" appended.
            return RawDisplayName + "_description";
        }
    }

    public string SpriteName
    {
        get
        {
            if (ItemType == ItemTypes.Envelope)
            {
                // An Envelope whose key is none of these three leaves the switch and falls through
                // to ItemType.ToString().
                switch (Key)
                {
                    case "letter_bronze": return "Envelope1";
                    case "letter_silver": return "Envelope2";
                    case "letter_gold": return "Envelope3";
                }
            }
            else if (ItemType == ItemTypes.Title)
            {
                // Titles map to one of two sprites, chosen by the prefix of their display-name
                // key.
                return RawDisplayName.StartsWith("item.tPos") ? "title_positive" : "title_negative";
            }
            else if (ItemType == ItemTypes.Equipment)
            {
                // Takes the text between index 8 and the last underscore, so "item.eq.helmet_3"
                // gives "helmet"; a name whose last underscore sits before index 8, or that has
                // none, makes Substring throw.
                return RawDisplayName.Substring(8, RawDisplayName.LastIndexOf('_') - 8);
            }
            else if (ItemType == ItemTypes.EquipmentBox)
            {
                // A comma in the key selects the random-box sprite, numbered by the first
                // display-name argument.
                if (Key.IndexOf(',') >= 0)
                {
                    return "equipmentBox_random_" + DisplayNameArgs[0];
                }
                else
                {
                    return Key;
                }
            }
            else if (IsLegend)
            {
                return LegendSpriteName;
            }
            else if (Key == "noob")
            {
                return "Shield";
            }
            return ItemType.ToString();
        }
    }

    /** Item Generalization for Professional Generals **/

    public bool IsLegend
    {
        get { return Key.Contains("professional"); }
    }

    public int LegendDuration
    {
        get
        {
            // Minutes are truncated to int before multiplying, so 1.5 gives 60 seconds; an item
            // with no durationMinutes entry gives 0.
            foreach (var mod in Modifier)
            {
                if (mod.Key == "durationMinutes")
                    return (int)mod.Value * 60;
            }
            return 0;
        }
    }

    public int LegendLevel
    {
        get
        {
            // Reads the last character of the name as the level digit, so a name ending "_3" gives
            // 3; a non-digit throws FormatException.
            return IsLegend ? Convert.ToInt32(this.name.Substring(this.name.Length - 1, 1)) : 0;
        }
    }

    /** Get the Boosts as dictionari, excluding those made while Using the item **/
    public Dictionary<string, int> LegendBoostsCity
    {
        get
        {
            var boosts = new Dictionary<string, int>();

            // Skips dispatched entries, every key containing "Protection" except type1Protection,
            // and durationMinutes. Values are truncated to int, and a repeated key makes Add
            // throw.
            foreach (var prop in Modifier)
            {
                if (prop.Key.Contains("dispatched"))
                    continue;
                if ((prop.Key.Contains("Protection") && prop.Key != "type1Protection") || prop.Key == "durationMinutes")
                    continue;
                boosts.Add(prop.Key, (int)prop.Value);
            }
            return boosts;
        }
    }

    /** Get only the Boosts made while Using this item **/
    public Dictionary<string, int> LegendBoostsOperation
    {
        get
        {
            var boosts = new Dictionary<string, int>();
            // The ContainsKey check keeps the first of any repeated dispatched key instead of
            // throwing.
            foreach (var prop in Modifier)
                if (prop.Key.Contains("dispatched") && !boosts.ContainsKey(prop.Key))
                    boosts.Add(prop.Key, (int)prop.Value);
            return boosts;
        }
    }

    private string LegendSpriteName
    {
        get
        {
            // Returns the first 13 characters of the key; a shorter key throws
            // ArgumentOutOfRangeException.
            return this.Key.Substring(0, 13);
        }
    }

    public string Description
    {
        get
        {
            return GarnetecLocalization.GetFormattedValue(RawDescription, LocalizationArgs);
        }
    }

    public bool CanUseMultipleItemsAtOnce
    {
        get { return UsageType == ItemUseTypes.ImmediateSilent && !IsLegend; }
    }

    public string GetMultipliedDisplayName(long count)
    {
        // LocalizationArgs builds fresh objects on each call, so scaling them here leaves
        // DisplayNameArgs unchanged; with args [5] and count 3 the name is formatted with 15.
        LocalizableString[] args = LocalizationArgs;
        foreach (var arg in args)
            arg.Value = Convert.ToInt64(arg.Value) * count;
        return GarnetecLocalization.GetFormattedValue(RawDisplayName, args);
    }

    public LocalizableString[] LocalizationArgs
    {
        get
        {
            // Creates one LocalizableString per DisplayNameArgs entry, in order, so placeholders
            // {0}, {1} and so on map to array positions.
            LocalizableString[] args = new LocalizableString[this.DisplayNameArgs.Length];

            for(int i = 0; i < this.DisplayNameArgs.Length; i++)
            {
                args[i] = new LocalizableString(this.DisplayNameArgs[i]);
            }

            return args;
        }
    }

    public bool ShowInStore
    {
        get
        {
            return this.PremiumCost > 0;
        }
    }

    public bool ShowIfZero
    {
        get
        {
            return Key == "shield_holiday";
        }
    }

    public bool ShowInAllianceStore
    {
        get
        {
            return this.AllianceCreditsCost > 0;
        }
    }


    public ItemModifierEntry FindModifier(string key)
    {
        // Array.Find returns null when no entry matches, and the GetModifierValue overloads turn
        // that null into the fallback.
        return Array.Find(Modifier, obj => key == obj.Key);
    }
    public double GetModifierValue(string key, double fallbackValue)
    {
        var item = FindModifier(key);

        if (item == null)
            return fallbackValue;

        return item.Value;
    }

    /// <summary>
    /// The int overload truncates the stored double, so 2.9 reads as 2.
    /// </summary>
    public int GetModifierValue(string key, int fallbackValue)
    {
        var item = FindModifier(key);

        if (item == null)
            return fallbackValue;

        return (int)item.Value;
    }
}
