using System;
using System.Collections.Generic;
using UnityEngine;
using DisableLogging;

public enum ResearchCategory
{
	Economy,
	Offensive,
	Defensive,
	Hero,
	ActiveSkill,
	ActiveSkillUpgrade,
}

[Serializable]
public class ResearchLevelDefinition
{
	public BuildRequirements[]	Requirements;
	public ModifierEntry[]		Modifiers;
	public int					UpgradeDuration;
	
	private Dictionary<ModifierType, double>	_Modifiers;


    /// <summary>
    /// Keeps modifiers whose key name contains act_, except act_cooldown, in their original order.
    /// Modifiers must not be null.
    /// </summary>
    public ModifierEntry[] SkillFilteredModifiers()
    {
        List<ModifierEntry> re = new List<ModifierEntry>();
        foreach (var m in Modifiers) {
            string s = m.Key.ToString();
            Debug.Log(s);
            if (s.Contains("act_") && s!="act_cooldown") {
                
                Debug.Log("KEY ADDED: " + s);

                re.Add(m);
            }
            
        }
       return re.ToArray();
    }




    /// <summary>
    /// Returns 0 for a missing type. The lookup is built once, so later changes to Modifiers are
    /// not seen. A duplicate key keeps its last value.
    /// </summary>
    public double GetModifierValue(ModifierType type)
	{
		double re = 0;
		// cache Modifiers in a locally accessible dictionary to speed up lookups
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
		_Modifiers.TryGetValue(type, out re);
		return re;
	}
}

public class ResearchDefinition : ScriptableObject
{
	public ResearchCategory			Category;
	public ResearchLevelDefinition[]	Levels;

	public string Key { get { return name; } }
	public int MaxLevel { get { return Levels.Length; } }

    public bool IsUpgradable
    {
        get
        {
            // These two keys count as upgradable even with only one level.
            if (this.Key == "trap_construction_speed" || this.Key == "recruitment_speed") return true;
            return Levels.Length > 1;
        }
    }
	
    /// <summary>
    /// Levels are 1-based. With three levels, GetLevel(1) returns Levels[0] and GetLevel(3) returns
    /// Levels[2]. Zero, 4 and negative levels return null.
    /// </summary>
    public ResearchLevelDefinition GetLevel(int level)
    {
        // Negative value or out-of-lower bound should automatically return null
        // As including level 0 would be impractical, we subtract with 1 within
        // the boundary check (shifting it to effectively start on 0)
        if (level - 1 >= 0 && level <= Levels.Length)
            return Levels[level - 1];
        return null;
    }

    /// <summary>
    /// Returns the first modifier value that is neither xp nor power, or 0 when there is none.
    /// Level 0 of an active skill upgrade reads the active skill data instead.
    /// </summary>
    public double GetModifierDescription(int level)
    {
        ResearchLevelDefinition lvl;

        if (Category == ResearchCategory.ActiveSkillUpgrade && level == 0)  //horrible exception
        {
            lvl = GameMetaData.FindActiveSkill(Key);
        }
        else
        {
            lvl = GetLevel(level);
        }
        

        if (lvl != null && lvl.Modifiers.Length > 0)
        {
            foreach (var e in lvl.Modifiers)
            {
                if (e.Key != ModifierType.xp && e.Key != ModifierType.power) return e.Value;
            }
         
        }

        return 0;
    }


    //this is ugly, the default unmodified modifier should be set in another data structure for all research rather than looking this up
    public ModifierType GetModifierDescriptionType()
    {
        ResearchLevelDefinition lvl = GetLevel(1); //GetModifierDescription happens to work for level 0 but at this point studies may not have their mods applied, so default to level 1 or we crash

        if (lvl != null && lvl.Modifiers.Length > 0)
        {
            foreach (var e in lvl.Modifiers)
            {
                if (e.Key != ModifierType.xp && e.Key != ModifierType.power)
                {
                    return e.Key;
                }
            }
        }

        // power is the fallback when the level has no other modifier type.
        return ModifierType.power;
    }


    public ModifierEntry GetHeroModifierByLevel(int level) //could be generalized to any level and Key
    {
        ResearchLevelDefinition lvl = GetLevel(level);

        // Returns the level's first modifier, whatever its type.
        if (lvl != null && lvl.Modifiers.Length > 0) return lvl.Modifiers[0];

        DisableLogging.Logger.LogWarning("GetHeroModifierByLevel returned null for " + Key + " level " + level + "!");
        return null;
    }


    public bool DetailedLevelDescription
    {
        get
        {
            return (Key == "spying" || Key == "act_instantResource"); ;
        }
    }

}
