/**
 * Number formatting utilities
 */ 

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Static helpers that turn numbers, timestamps and modifier values into display text; timestamps
/// are read as milliseconds and compared with GameApi server time.
/// </summary>
public class NumberFormatter
{
    /// <summary>
    /// Returned for negative durations.
    /// </summary>
    public const string EmptyTimeString = "-/-";

    public static string Currency(long num)
    {
        double divisor;
        // Math.Abs throws OverflowException for long.MinValue. The thresholds test the magnitude,
        // so negative amounts get the same suffixes.
        long absolute = Math.Abs(num);
        if (absolute >= 1000000000)  // 1 billion
        {
            // Floors to whole millions, so 2,345,678,901 gives "2,345M"; floor moves negatives
            // down, so -2,345,678,901 gives "-2,346M".
            return Number(Math.Floor(num / 1000000.0)) + "M";
        }
        else if (absolute >= 100000000)  // 100 million
        {
            divisor = num / 1000000.0;
            // 123,456,789 gives "123.5M"; M and k are literal characters in these custom numeric
            // formats.
            return divisor.ToString("0.0M");
        }
        else if (absolute >= 1000000)  // 1 million
        {
            divisor = num / 1000000.0;
            // 1,234,567 gives "1.23M".
            return divisor.ToString("0.00M");
        }
        else if (absolute >= 10000) // 10 thousand
        {
            divisor = num / 1000.0;
            // 12,345 gives "12.3k", and rounding lets 99,999 show as "100.0k".
            return divisor.ToString("0.0k");
        }
        else
        {
            // Below 10,000 the full number is shown with group separators, so 9,999 gives "9,999".
            return num.ToString("#,0");
        }
    }

    public static string Currency(int num)
    {
        return Currency(Convert.ToInt64(num));
    }
    public static string Currency(double num)
    {
        // Convert.ToInt64 rounds to the nearest whole number with ties to even, so 2.5 becomes 2.
        return Currency((Convert.ToInt64(num)));
    }

    public static string Number(double num)
    {
        // Shows at most one decimal, rounded, with the current culture's group separator, so
        // 1234.56 gives "1,234.6".
        return string.Format("{0:#,0.#}", num);
    }

    public static string Number(int num)
    {
        return string.Format("{0:#,0.#}", num);
    }
    public static string Number(long num)
    {
        return string.Format("{0:#,0.#}", num);
    }

    public static string DurationByEndTime(long endTime)
    {
        // Each timestamp is divided by 1000 before subtracting, so both are read as milliseconds;
        // an end time already passed gives a negative count, and Duration returns "-/-".
        int seconds = (int)((endTime) / 1000 - GameApi.Instance.GetServerTime() / 1000);
        return Duration(seconds);
    }

    public static string Duration(int seconds, bool hoursMinutesSeconds = false, bool minutesSeconds = false)
    {
        if (seconds < 0)
            return EmptyTimeString;

        TimeSpan span = TimeSpan.FromSeconds(seconds);

        // hoursMinutesSeconds takes precedence over minutesSeconds when both are set.
        if (hoursMinutesSeconds)
        {
            if (span.Days > 0)
                return string.Format("{0}d {1}h {2}m", span.Days, span.Hours, span.Minutes, span.Seconds);
            else
                return string.Format("{1}h {2}m {3}s", span.Days, span.Hours, span.Minutes, span.Seconds);
        }
        else if(minutesSeconds)
        {
            // Only the minute and second parts are shown, so hours and days are dropped and 3725
            // gives "02:05".
            return string.Format("{0:00}:{1:00}", span.Minutes, span.Seconds);
        }
        else
        {

            string format;

            // Shows the largest non-zero unit, plus the next unit when that is non-zero: 90061
            // gives "1d 1h", 86700 gives "1d" because its hour part is 0, and 0 gives "0s".
            if (span.Days > 0)
            {
                if (span.Hours == 0)
                    format = "{0}d";
                else
                    format = "{0}d {1}h";
            }
            else if (span.Hours > 0)
            {
                if (span.Minutes == 0)
                    format = "{1}h";
                else
                    format = "{1}h {2}m";
            }
            else if (span.Minutes > 0)
            {
                if (span.Seconds == 0)
                    format = "{2}m";
                else
                    format = "{2}m {3}s";
            }
            else
                format = "{3}s";

            return string.Format(format, span.Days, span.Hours, span.Minutes, span.Seconds);
        }
    }

    /** returns a string in the form <x days/hours/minutes/seconds ago */
    public static string DurationApprox(long pastMoment)
    {
        // Elapsed seconds from a millisecond timestamp to server time; a moment in the future
        // gives a negative count and "-/-".
        return DurationApprox((int)((GameApi.Instance.GetServerTime() - pastMoment) / 1000));
    }

    /** returns a string in the form <x days/hours/minutes/seconds ago (Duration defines the format) */
    public static string DurationApprox(int seconds)
    {
        if(seconds < 0)
            return EmptyTimeString;

        TimeSpan span = TimeSpan.FromSeconds(seconds);

        string format = "{2}m {3}s";

        // Only the largest unit is shown. The localized text is fetched with a placeholder as its
        // argument and then used as the format string, where {0} takes days, {1} hours and {2}
        // minutes.
        if (span.Days > 0) {
            format = GarnetecLocalization.GetFormattedValue ("ui.duration_days_ago", "{0}");
        }
        else if (span.Hours > 0) {
            format = GarnetecLocalization.GetFormattedValue("ui.duration_hours_ago", "{1}");
        }
        else if (span.Minutes > 0) {
            format = GarnetecLocalization.GetFormattedValue ("ui.duration_minutes_ago", "{2}");
        }
        else {
            // Under one minute the recent text is used, with no number.
            format = GarnetecLocalization.GetFormattedValue("ui.duration_recent");
        }
        
        return string.Format(format, span.Days, span.Hours, span.Minutes, span.Seconds);
    }

    // format the timestamp - use as much space as possible since
    // it’s probably the most irregular part of the bottom list
    public static string Date(long unixTimeStampMilliseconds)
    {
        DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // Keeps whole seconds only, then converts to the device's local time zone.
        time = time.AddSeconds(unixTimeStampMilliseconds / 1000).ToLocalTime();
        // 5 March at 14:07 gives "5.3. 14:07".
        return time.ToString("d.M. HH:mm");
    }

    // calculates a progress value from 0.0 to 1.0+ corresponding to the
    // progress relative to the elapsed time of the total time span from
    // start and end timestamps
    public static float EndTimestampToProgress(long start, long end)
    {
        double end_s = Convert.ToDouble(end) / 1000.0;
        double start_s = Convert.ToDouble(start) / 1000.0;
        double total_s = end_s - start_s;

        double now_s = Convert.ToDouble(GameApi.Instance.GetServerTime()) / 1000.0;
        // can be negative if this is called before the start timestamp, for e.g. in a timer UI
        double elapsed_s = now_s - start_s;

        // Start 0, end 10,000 and server time 2,500 give 0.25. Past the end the result exceeds 1,
        // and equal start and end divide by zero in doubles, giving infinity or NaN rather than
        // throwing.
        return (float)(elapsed_s / total_s);
    }

    /// <summary>
    /// Modifiers in this list are shown with no value text.
    /// </summary>
    private static List<ModifierType> displayNone = new List<ModifierType>()
    {
        ModifierType.allianceQuestTimeSkipLimit,
        ModifierType.playerQuestTimeSkipLimit
    };

    /// <summary>
    /// Values of these modifiers go through Duration, which reads them as seconds.
    /// </summary>
    private static List<ModifierType> displayMinutes = new List<ModifierType>()
    {
        ModifierType.constructionTimeSkipLimit
    };

    private static List<ModifierType> displayMinusPercent = new List<ModifierType>()
    {
        ModifierType.transportTax
    };

    /// <summary>
    /// Modifiers in this set are shown as signed percentages; it is the largest set and the first
    /// one checked.
    /// </summary>
    private static HashSet<ModifierType> displayPercent = new HashSet<ModifierType>()
    {
        ModifierType.boostDurationBonus,
        ModifierType.combatBonus,
        ModifierType.constructionSpeedBonus,
        ModifierType.explosiveAttackBonus,
        ModifierType.explosiveDefenseBonus,
        ModifierType.harvestingSpeedBonus,
        ModifierType.heroRestorationSpeedBonus,
        ModifierType.heroXpBonus,
        ModifierType.heroXpRetention,
        ModifierType.meleeAttackBonus,
        ModifierType.meleeDefenseBonus,
        ModifierType.movementSpeedBonus,
        ModifierType.packageYieldBonus,
        ModifierType.rangeAttackBonus,
        ModifierType.rangeDefenseBonus,
        ModifierType.recruitmentSpeedBonus,
        ModifierType.researchSpeedBonus,
        ModifierType.resourceCapacityBonus,
        ModifierType.resourcePreservationRate,
        ModifierType.resourceRateBonus,
        ModifierType.siegeAttackBonus,
        ModifierType.siegeDefenseBonus,
        ModifierType.tradeSpeedBonus,
        ModifierType.trapAttackBonus,
        ModifierType.trapConstructionSpeedBonus,
        ModifierType.trapDefenseBonus,
        ModifierType.troopsCapacityBonus,
        ModifierType.type_1_rateBonus,
        ModifierType.type_2_rateBonus,
        ModifierType.type_3_rateBonus,
        ModifierType.type_4_rateBonus,
        ModifierType.type_5_rateBonus,
        ModifierType.unitAttackBonus,
        ModifierType.unitDefenseBonus, 
        ModifierType.unitHealthBonus,
        ModifierType.unitTrainingSpeedBonus,
        ModifierType.upkeepReductionBonus,
        ModifierType.unitPreservationRate,
        ModifierType.resourceCapacityBonus_vehicle,
        ModifierType.movementSpeedBonus_vehicle, 
        ModifierType.resourceRateBonus_vehicle,
        ModifierType.dispatched_meleeAttackBonus,
        ModifierType.dispatched_movementSpeedBonus, 
        ModifierType.dispatched_resourceRateBonus, 
        ModifierType.dispatched_vehicleSpeedMovementBonus, 
        ModifierType.dispatched_vehicleSpeedResourceRateBonus,
        ModifierType.dispatched_siegeAttackBonus, 
        ModifierType.dispatched_vehicleTroopsMovementBonus, 
        ModifierType.dispatched_pveAllianceAttackBonus,  
        ModifierType.dispatched_vehicleTransportResourceRateBonus, 
        ModifierType.dispatched_explosiveAttackBonus, 
        ModifierType.dispatched_vehicleTroopsResourceRateBonus, 
        ModifierType.dispatched_rangeAttackBonus, 
        ModifierType.district_meleeDefenseBonus,
        ModifierType.district_rangeAttackBonus,
        ModifierType.district_siegeDefenseBonus,
        ModifierType.district_explosiveAttackBonus,
        ModifierType.unitRecoverySpeedBonus,
        ModifierType.act_activeSkillCooldownBonus,
        ModifierType.act_movementSpeedBonus,
        ModifierType.act_troopsCapacityBonus,
        ModifierType.act_unitPreservationRate,
        ModifierType.act_resourceRateBonus,
        ModifierType.act_unprotectedResourcePreservationRate,
        ModifierType.act_bountyBonus,
        ModifierType.act_resourceCombatBonus,
        ModifierType.act_heroCaptureChance,
        ModifierType.equipmentUpgradeSpeedBonus,
        ModifierType.meleeHealthBonus,
        ModifierType.rangeHealthBonus,
        ModifierType.explosiveHealthBonus,
        ModifierType.siegeHealthBonus,
        ModifierType.pveAllianceAttackBonus,
        ModifierType.bountyBonus,
    };

    public static string GetStringForModifierValue(ModifierType mod)
    {
        // Reads the modifier's current value from GameApi.Instance.Modifiers.
        return GetStringForModifierValue(mod, GameApi.Instance.Modifiers.GetModifier(mod));
    }

    public static string GetStringForModifierValue(string modName, double value)
    {
        // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name.
        ModifierType mod = (ModifierType)(System.Enum.Parse(typeof(ModifierType), modName));
        return GetStringForModifierValue(mod, value);
    }

    public static string GetStringForModifierValue(ModifierType mod, double value)
    {
        // The sets are checked in this order, so a type in the percent set never reaches the
        // others. 12.5 gives "+ 12.5 %", -3 gives "- 3 %", and zero counts as positive.
        if (displayPercent.Contains(mod))
        {
            return String.Format("{1} {0} %", Number(Math.Abs(value)), value >= 0 ? "+" : "-");
        }
        else if (displayNone.Contains(mod))
        {
            return string.Empty;
        }
        else if (displayMinutes.Contains(mod))
        {
            return Duration((int)value);
        }
        else if (displayMinusPercent.Contains(mod))
        {
            // The absolute value is shown after a fixed minus, so 5 gives "- 5 %".
            return String.Format("- {0} %", Number(Math.Abs(value)), value >= 0 ? "+" : "-");
        }
        else
            return String.Format("{0}", Number(value));
    }
}
