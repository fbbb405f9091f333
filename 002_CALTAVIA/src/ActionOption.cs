/// <summary>
/// Action kinds that ActionOptionButtons entries pair with a button prefab, covering building and
/// map commands.
/// </summary>
public enum ActionOption
{
    Upgrade,
    Info,
    Recruit,
    Research,
    Workshop,
    Equipment,
    Destroy,
    PlayerInfo,
    Attack,
    Scout,
    Camp,
    TeleportTo,
    RecallMarch,
    SpeedUpMarch,
    SendResources,
    SendResourcesDirect,
    Bookmark,
    Hospital,
    DefenseUnits
}
