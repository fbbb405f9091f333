/// <summary>
/// Kinds of march: resource, attack PVP or PVE, reinforce, camp position.
/// </summary>
public enum MarchType
{
    Resource,
    AttackPVP,
    AttackPVE,
    Reinforce,
    CampPosition
}
