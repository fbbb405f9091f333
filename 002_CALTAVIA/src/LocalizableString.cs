/**
 * - This scripts loads the localized strings for Days, Hours and Minutes 
 *   dynamically, instead of loading and filling the keys statically from 
 *   initialization.
 * 
 * Expected result: 
 * - GetFormattedValue("ui.timeskip_long", new LocalizableString(60*60*13)); correctly return 13 hours instead of 13 days.
 */ 
using System;

/// <summary>
/// Wraps a value so that a composite format string can choose a game-specific rendering through the
/// format part of a placeholder; for example "{0:d}" renders seconds as a duration. The provider is
/// ignored.
/// </summary>
public class LocalizableString : IFormattable
{
    public object Value;

    public LocalizableString(object value)
    {
        Value = value;
    }

    public string ToString(string format, IFormatProvider provider)
    {
        // Uses Convert.ToInt32, so a value outside the int range throws OverflowException for d, c
        // and rank; n converts to Int64 instead.
        if (format == "d")
        {
            return NumberFormatter.Duration(Convert.ToInt32(Value));
        }
        else if (format == "c")
        {
            return NumberFormatter.Currency(Convert.ToInt32(Value));
        }
        else if (format == "p")
        {
            return Value + "%";
        }
        else if (format == "n")
        {
            return NumberFormatter.Number(Convert.ToInt64(Value));
        }
        else if (format == "rank")
        {
            int boxedRankValue = Convert.ToInt32(Value);
            // The number is cast to the role enum and its name completes the key; an undefined
            // number puts its digits in the key.
            CALTAVIA.Network.Messages.AllianceRoleType roleType = (CALTAVIA.Network.Messages.AllianceRoleType)boxedRankValue;
            return GarnetecLocalization.GetFormattedValue("ui.alliance_rank_" + roleType.ToString());
        }
        else if (format == "research")
        {
            return GarnetecLocalization.GetFormattedValue("research." + Value.ToString());
        }
        else if (format == "trap")
        {
            // Traps share the unit. key prefix with units.
            return GarnetecLocalization.GetFormattedValue("unit." + Value.ToString());
        }
        else if (format == "unit")
        {
            return GarnetecLocalization.GetFormattedValue("unit." + Value.ToString());
        }
        else if (format == "building")
        {
            return GarnetecLocalization.GetFormattedValue("building." + Value.ToString());
        }
        else if (format == "resource")
        {
            return GarnetecLocalization.GetFormattedValue("ui.resource_" + Value.ToString());
        }
        else if (format == "gearQuality")
        {
            string valueName = Value.ToString();

            if (valueName == "gear_quality_any")
                return "-";
            // Bare digits 0 to 4 map straight to quality keys; any other text has its
            // gear_quality_ prefix rewritten to ui.equipment.quality_.
            if (valueName == "0" || valueName == "1" || valueName == "2" || valueName == "3" || valueName == "4")
                return GarnetecLocalization.GetFormattedValue("ui.equipment.quality_" + valueName);

            return GarnetecLocalization.GetFormattedValue(valueName.Replace("gear_quality_", "ui.equipment.quality_"));
        }
        else if (format == "server" && GameApi.Instance != null)
        {
            return GameApi.Instance.GetWorldName(Convert.ToInt32(Value));
        }
        // Any format without a match, including a missing format, uses Value.ToString(), which
        // throws for a null Value.
        return Value.ToString();
    }
}
