/// <summary>
/// Six named content kinds, with default values zero through five.
/// </summary>
public enum ExpandableContentType
{
    Units,
    UnitsBonus,
    DefenseBonus,
    UnitsDetail,
    DefenseDetail,
    Vehicles
}
