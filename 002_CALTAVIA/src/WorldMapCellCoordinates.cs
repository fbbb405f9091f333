/// <summary>
/// PosX/PosY index the cell; TilePosX/TilePosY are the tile coordinates of its first tile.
/// </summary>
public struct WorldMapCellCoordinates
{
    public int TilePosX;
    public int TilePosY;
    public int PosX;
    public int PosY;
}
