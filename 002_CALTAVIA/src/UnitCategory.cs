/// <summary>
/// Unit kinds; lowercased, a name leads its health-bonus modifier's name.
/// </summary>
public enum UnitCategory
{
    Melee,
    Range,
    Explosive,
    Siege,
    Trap
}
