/// <summary>
/// Ways an item is used: immediately with user action, silently, or on a target.
/// </summary>
public enum ItemUseTypes
{
    ImmediateUserAction,
    ImmediateSilent,
    ExplicitTarget
}
