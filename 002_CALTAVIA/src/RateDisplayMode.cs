/// <summary>
/// Which share of a rate to show, from total to single sources.
/// </summary>
public enum RateDisplayMode
{
    All,
    Base,
    Boost,
    Hero,
    Research,
    Upkeep,
    AllWithoutUpkeep
}
