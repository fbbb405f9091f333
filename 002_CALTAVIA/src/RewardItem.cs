/*
 * Holds one reward entry for display. It is either a generic reward built from a localization key
 * and count, or an item reward built from an ItemDefinition whose display name is composed once in
 * the constructor. LocalizedName returns that composed name when it exists, and otherwise formats
 * LocaKey with or without the count.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;

public class RewardItem
{
    public string Key;
    public int Count;
    public string LocaKey;
    public RewardType Reward;
    public string SpriteName;
    /// <summary>
    /// Only the ItemDefinition constructor sets this; when it is non-empty it overrides every
    /// option of LocalizedName.
    /// </summary>
    private string LocalizedItemName;


    /// <summary>
    /// An equipment item's third DisplayNameArgs entry indexes this array, so that entry must
    /// convert to 0 through 4.
    /// </summary>
    public static Color[] RarityColors = new Color[]
    {
        new Color(0.49f, 0.49f, 0.49f),
        new Color(0.145f, 0.800f, 0.298f),
        new Color(0.212f, 0.514f, 0.900f),
        new Color(0.741f, 0.169f, 0.851f),
        new Color(0.91f, 0.392f, 0.118f)
    };
    public Color RarityColor;

    public RewardItem(string key, string locaKey, RewardType reward, string spriteName, int count)
    {
        Key = key;
        Count = count;
        LocaKey = locaKey;
        Reward = reward;
        SpriteName = spriteName;
    }

    public RewardItem(ItemDefinition item, int count)
    {
        Key = item.Key;
        Count = count;

        if(item.IsLegend)
        {
            LocalizedItemName = item.DisplayName + " " + GarnetecLocalization.GetFormattedValue("ui.professional_level", item.LegendLevel);
        }
        else if (item.Category == ItemInventoryCategory.Equipment)
        {
            //Display Level and Rarity for equipment, if available
            LocalizedItemName = item.DisplayName + " " + GarnetecLocalization.GetFormattedValue("ui.professional_level", item.DisplayNameArgs[0]);
            // RarityColor is assigned only on this branch; legend and other items keep the field's
            // default value.
            RarityColor = RarityColors[System.Convert.ToInt32(item.DisplayNameArgs[2])];
        }
        else
        {
            LocalizedItemName = item.DisplayName;
        }


        Reward = RewardType.ITEM;
        SpriteName = item.SpriteName;
    }

    public string LocalizedName(bool includeCount = true, bool includeCountPrefixed = false)
    {
        if (!string.IsNullOrEmpty(LocalizedItemName))
        {
            return LocalizedItemName;
        }
        else if (includeCount)
        {
            return GarnetecLocalization.GetFormattedValue(LocaKey, Count);
        }
        else
        if (includeCountPrefixed)
        {
            return NumberFormatter.Number( Count) + " " + GarnetecLocalization.GetFormattedValue(LocaKey);
        }
        else
        {
            return GarnetecLocalization.GetFormattedValue(LocaKey);
        }
    }
}
