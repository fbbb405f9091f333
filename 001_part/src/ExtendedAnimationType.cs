/// <summary>
/// Animation kinds that can be chosen, either none or a grow effect.
/// </summary>
public enum ExtendedAnimationType {
    None = 0,
    Grow = 1
}
