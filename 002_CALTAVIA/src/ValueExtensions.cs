/*
 * Extension shortcuts: Currency and Number hand ints and longs to NumberFormatter, BBCodeColorize
 * wraps text in an NGUI color tag, and IsBetweenOrEqual tests an inclusive range.
 */
using System;
using UnityEngine;

public static class ValueExtensions
{
    public static string Currency(this int value)
    {
        return NumberFormatter.Currency(value);
    }

    public static string Currency(this long value)
    {
        return NumberFormatter.Currency(value);
    }

    public static string Number(this int value)
    {
        return NumberFormatter.Number(value);
    }

    public static string Number(this long value)
    {
        return NumberFormatter.Number(value);
    }

    public static string BBCodeColorize(this string text, Color color)
    {
        // The closing [-] ends the color, so text that follows the result keeps its previous
        // color.
        return string.Format("[{0}]{1}[-]", color.ToHex(), text);
    }

    public static bool IsBetweenOrEqual<T>(this T value, T min, T max) where T : IComparable<T>
    {
        // Both bounds count, e.g. 5.IsBetweenOrEqual(1, 5) is true.
        return value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
    }
}
