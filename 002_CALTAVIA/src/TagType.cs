/// <summary>
/// Enum type whose values name kinds of tag, stored as integers.
/// </summary>
public enum TagType
{
}
