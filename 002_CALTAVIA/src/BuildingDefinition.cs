/*
 * Static building data kept as a ScriptableObject asset: category, uniqueness, and one
 * BuildingDefinitionLevel per level with requirements, modifiers and durations. The asset name
 * serves as the id and builds the localization keys for the name and description. Levels count
 * from 1, so level n reads Levels[n-1].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuildingDefinitionLevel
{
	public BuildRequirements[]	Requirements;
	public ModifierEntry[]		Modifiers;
	public int					UpgradeDuration;
	public int					DemolishDuration;

	private Dictionary<ModifierType, double>	_Modifiers;

	public int PowerInfluence { get { return (int)GetModifierValue(ModifierType.power); } }

	public double GetModifierValue(ModifierType type)
	{
		double re = 0;
		// The lookup is built from Modifiers on the first query and reused after that.
		if(_Modifiers == null)
		{
			_Modifiers = new Dictionary<ModifierType, double>();
			if(Modifiers != null)
			{
				foreach(ModifierEntry m in Modifiers)
				{
					_Modifiers[m.Key] = m.Value;
				}
			}
		}
		// A type that is not listed leaves re at 0, so missing modifiers read as zero.
		_Modifiers.TryGetValue(type, out re);
		return re;
	}
}

public class BuildingDefinition : ScriptableObject
{
	public BuildingCategory				Category;
	public bool							Unique;
	public BuildingDefinitionLevel[]	Levels;

	public string Id { get { return name; } }
	public int MaxLevel { get { return Levels.Length; } }
	public bool IsVehicle { get { return Category == BuildingCategory.Vehicles; } }

	public string DisplayName
	{
		get { return GarnetecLocalization.GetFormattedValue("building." + Id); }
	}

	public string Description
	{
		get { return GarnetecLocalization.GetFormattedValue("building." + Id + "_description"); }
	}

	public BuildingDefinitionLevel GetLevel(int level)
	{
		// With 3 levels, GetLevel(1) returns Levels[0], while 0 or 4 returns null.
		if (level - 1 >= 0 && level <= Levels.Length)
			return Levels[level - 1];
		return null;
	}

	public List<ModifierType> GetBaseModifierTypes()
	{
		List<ModifierType> types = new List<ModifierType>();
		if (Levels.Length > 0 && Levels[0].Modifiers != null)
		{
			foreach (var m in Levels[0].Modifiers)
			{
				// xp and power are skipped, and each type is kept only once.
				if (m.Key != ModifierType.xp && m.Key != ModifierType.power && !types.Contains(m.Key))
					types.Add(m.Key);
			}
		}
		return types;
	}
}
