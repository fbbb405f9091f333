/// <summary>
/// Performance tier with two levels; Mid is the default value 0.
/// </summary>
public enum PerformanceClass
{
    Mid,
    High
}
