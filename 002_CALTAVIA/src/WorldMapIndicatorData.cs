/// <summary>
/// One world-map indicator's key, label and X/Y coordinates, as plain fields.
/// </summary>
public class WorldMapIndicatorData
{
    public string Key;
    public string Label;
    public int CoordX;
    public int CoordY;
}
