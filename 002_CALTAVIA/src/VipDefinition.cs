/*
 * Holds VIP levels. Each level looks up its modifier values by type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class VipLevelDefinition
{
	private Dictionary<ModifierType, double> _Modifiers = null;

	public ModifierEntry[] Modifiers;

	public double GetModifierValue(ModifierType type)
	{
		double val = 0.0;
		// The lookup is built on the first call and then reused, so later changes to Modifiers are
		// not picked up. With duplicate keys the last entry wins, and a missing type returns 0.
		if (_Modifiers == null) 
		{
			_Modifiers = new Dictionary<ModifierType, double>();
			if(Modifiers != null)
			{
				foreach(ModifierEntry entry in Modifiers)
				{
					_Modifiers[entry.Key] = entry.Value;
				}
			}
		}
		_Modifiers.TryGetValue (type, out val);
		return val;
	}
}

public class VipDefinition : ScriptableObject, HasVipDefinitionLevels
{
	public VipLevelDefinition[] Levels;
	
	public int MaxLevel
	{
		get{
			return Levels.Length;
		}
	}
	
	public VipLevelDefinition GetLevel(int level)
	{
		// Levels are 1-based, so level 1 maps to Levels[0]. A level of 0 or one above Length
		// returns null.
		if(level-1 >= 0 && level <= Levels.Length)
		{
			return Levels[level-1];
		}
		else
		{
			return null;
		}
	}
	
	public void SetLevels(VipLevelDefinition[] levels)
	{
		this.Levels = levels;
	}
}
