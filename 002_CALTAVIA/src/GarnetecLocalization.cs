/*
 * Looks up translated text through the I2 LocalizationManager. A missing key is logged and the key
 * itself is returned. A translation whose placeholders don't fit the arguments is logged and
 * returned unformatted. ModifierType values are looked up under a "modifier." prefix, and
 * StripAllianceName drops a leading bracketed tag.
 */
using System;
using I2.Loc;
using Logger = DisableLogging.Logger;

public static class GarnetecLocalization
{
    public static bool HasKey(string key)
    {
        string translation;
        return LocalizationManager.TryGetTranslation(key, out translation);
    }

    public static string GetFormattedValue(string key, params object[] args)
    {
        string translation;
        if (!LocalizationManager.TryGetTranslation(key, out translation))
        {
            Logger.LogWarning("Missing localization key: " + key);
            return key;
        }

        if (args == null || args.Length == 0)
            return translation;

        try
        {
            return string.Format(translation, args);
        }
        catch (FormatException)
        {
            Logger.LogWarning("Localization key " + key + " does not fit its " + args.Length + " arguments: " + translation);
            return translation;
        }
    }

    public static string GetFormattedValue(ModifierType key, params object[] args)
    {
        return GetFormattedValue("modifier." + key, args);
    }

    public static string StripAllianceName(string name)
    {
        if (string.IsNullOrEmpty(name) || !name.StartsWith("["))
            return name;

        int end = name.IndexOf(']');
        // For example, "[ABC] Name" gives "Name", and a name with no closing bracket is returned
        // unchanged.
        return end < 0 ? name : name.Substring(end + 1).Trim();
    }
}
