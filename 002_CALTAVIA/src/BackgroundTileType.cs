/// <summary>
/// Kinds of background tile; grass is the only one defined.
/// </summary>
public enum BackgroundTileType
{
    GRASS
}
