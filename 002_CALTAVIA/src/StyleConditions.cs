/// <summary>
/// Device and screen orientation conditions that a style can depend on.
/// </summary>
public enum StyleConditions
{
    DeviceHasNotch,
    LandscapeModeLeft,
    LandscapeModeRight
}
