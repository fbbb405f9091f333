/// <summary>
/// Modifier source categories; All has value 0, so it is the default.
/// </summary>
public enum WatchModifierCategory
{
    All,
    Vip,
    Research,
    Hero,
    Buildings,
    Boosts
}
