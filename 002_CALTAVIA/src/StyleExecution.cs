/// <summary>
/// Moments at which a style is applied: Awake, Start, later, or rotation.
/// </summary>
public enum StyleExecution
{
    Awake,
    Start,
    LateStart,
    OnOrientationChanged
}
