/*
 * Keeps a process-wide set of enabled features. SetEnabledFeatures replaces the whole set with
 * names parsed case-insensitively, and logs and skips any name it does not know.
 */
using System;
using System.Collections.Generic;

public static class FFFeatures
{
	public enum FeatureType
	{
		EQUIPMENT,
		FFCONNECT,
	}

	private static HashSet<FeatureType> EnabledFeatures = new HashSet<FeatureType>();

	public static void SetEnabledFeatures(string[] features)
	{
		EnabledFeatures.Clear();
		foreach (string feature in features)
		{
			FeatureType type;
			if (Enum.TryParse(feature, true, out type))
				EnabledFeatures.Add(type);
			else
				DisableLogging.Logger.LogWarning("Unknown feature: " + feature);
		}
	}

	public static bool IsFeatureEnabled(FeatureType feature)
	{
		return EnabledFeatures.Contains(feature);
	}
}
