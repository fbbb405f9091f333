using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EndgameGoalLevelDefinition
{
	public int				Points;
	public ModifierEntry[]	Modifiers;
}

[Serializable]
public class EndgameGoalDefinition
{
	public string						Key;
	public EndgameGoalLevelDefinition[]	Levels;

	public EndgameGoalLevelDefinition GetLevel(int level)
	{
		if (level - 1 >= 0 && level <= Levels.Length)
			return Levels[level - 1];
		return null;
	}

	/// <summary>
	/// Returns the number of levels the points complete. levelPoints is the requirement of the level
	/// being worked on (the last one once all are complete), totalPoints the points spent on the
	/// levels before it.
	/// </summary>
	public int GetLevelFromPoints(int points, out int levelPoints, out int totalPoints)
	{
		int level = 0;
		levelPoints = 0;
		totalPoints = 0;
		foreach (var l in Levels)
		{
			levelPoints = l.Points;
			if (points < totalPoints + l.Points)
				break;
			level++;
			if (level < Levels.Length)
				totalPoints += l.Points;
		}
		return level;
	}

	public ModifierEntry[] GetModifiersFromPoints(int points)
	{
		int levelPoints, totalPoints;
		int level = GetLevelFromPoints(points, out levelPoints, out totalPoints);
		List<ModifierEntry> re = new List<ModifierEntry>();
		for (int i = 0; i < level; i++)
		{
			if (Levels[i].Modifiers != null)
				re.AddRange(Levels[i].Modifiers);
		}
		return re.ToArray();
	}
}

public class EndgameGoalDefinitions : ScriptableObject
{
	public EndgameGoalDefinition[] Goals;

	public EndgameGoalDefinition GetGoal(string key)
	{
		return Array.Find(Goals, g => g.Key == key);
	}
}
