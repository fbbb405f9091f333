/// <summary>
/// Four unit tiers; their underlying values run from 0 for Tier1 to 3 for Tier4.
/// </summary>
public enum UnitTier
{
    Tier1,
    Tier2,
    Tier3,
    Tier4
}
