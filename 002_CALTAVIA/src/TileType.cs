/// <summary>
/// The names are part of localization keys ("ui.selected_" + type).
/// </summary>
public enum TileType
{
    Empty,
    Neutral,
    Blocked,
    Self,
    Alliance,
    Enemy,
    Resource,
    Package,
    Junkyard,
    Pve,
    PveAlliance,
    PveAllianceDefeated,
    EndgameGoal,
    Troop
}
