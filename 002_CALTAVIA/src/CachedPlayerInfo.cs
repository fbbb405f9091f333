/// <summary>
/// Holds a player's name and their current and maximum help capacity.
/// </summary>
public struct CachedPlayerInfo
{
    public string Name;
    public long HelpCapacity;
    public long HelpCapacityMax;
}
