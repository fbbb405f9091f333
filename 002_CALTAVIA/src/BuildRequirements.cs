/*
 * Holds one build requirement: a requirement kind, a string key and an integer count.
 */
using System;
using UnityEngine;
using static BuildRequirements;

public enum BuildRequirementType
{
    TASK_AVAILABLE,
    RESOURCE,
    BUILDING_LEVEL,
    HERO_SKILL,
    RESEARCH_LEVEL,
    ACTIVE_SKILL,
    NONE,
}

[Serializable]
public struct BuildRequirements
{
    public BuildRequirementType Type;
    public string Key;
    public int Count;
}
