/// <summary>
/// Kinds of guide goals, from buildings and research to attacks, hero level and alliance.
/// </summary>
public enum GuideType
{
    Building,
    BuildingCount,
    Research,
    ResourceRate,
    HireUnit,
    HireDefenseUnit,
    Spy,
    AttackPvP,
    AttackRaid,
    AttackRaidStory,
    HeroLevel,
    Missions,
    JoinAlliance,
    CollectPackages,
    Craft
}
