/*
 * Describes one map cell by its world id and cell position and formats positions as "x,y" strings.
 * RelatedPositionString lists the cell and its eight neighbours. GetRelatedRect turns the same 3x3
 * block into a world-space rectangle using the map's cell size.
 */
using UnityEngine;

public class WorldMapCell {
	public WorldMapCellCoordinates Position;
	public int WorldId;
	public bool Focused;
	public bool DataRequestSent = false;
    public WorldMapCell()
    {
    }
	public override string ToString()
	{
		return string.Format("{0}/{1}", WorldId, PositionString);
	}

	public static string FormatPosition(int x, int y)
	{
		return string.Format("{0},{1}", x, y);
	}

	public string PositionString
	{
		get
		{
			return FormatPosition(Position.PosX, Position.PosY);
		}
	}

	public string[] RelatedPositionString
	{
		get {
			// Row-major from top-left to bottom-right, with index 4 being the cell itself; for
			// cell 5,5 this yields 4,4 through 6,6.
			string[] relatedTiles = new string[9];

			relatedTiles[0] = FormatPosition(Position.PosX - 1, Position.PosY - 1); // Top Left
			relatedTiles[1] = FormatPosition(Position.PosX, Position.PosY - 1); // Top Center
			relatedTiles[2] = FormatPosition(Position.PosX + 1, Position.PosY - 1); // Top Right

			relatedTiles[3] = FormatPosition(Position.PosX - 1, Position.PosY); // Left
			relatedTiles[4] = FormatPosition(Position.PosX, Position.PosY); // Center
			relatedTiles[5] = FormatPosition(Position.PosX + 1, Position.PosY); // Right

			relatedTiles[6] = FormatPosition(Position.PosX - 1, Position.PosY + 1); // Down Left
			relatedTiles[7] = FormatPosition(Position.PosX, Position.PosY + 1); // Down Center
			relatedTiles[8] = FormatPosition(Position.PosX + 1, Position.PosY + 1); // Down Right

			return relatedTiles;
		}
	}

	public Rect GetRelatedRect( WorldMap map ) {
		// Spans from one cell before the tile origin to two cells past it; with CellSizeX 10 and
		// TilePosX 20, x runs from 10 to 40.
		float xMin = ( Position.TilePosX - map.CellSizeX );
		float xMax = ( Position.TilePosX + ( map.CellSizeX * 2 ) );
		float yMin = ( Position.TilePosY - map.CellSizeY );
		float yMax = ( Position.TilePosY + ( map.CellSizeY * 2 ) );

		// The tile y bounds are crossed here, so xMin pairs with yMax for the min corner and xMax
		// pairs with yMin for the max corner.
		Vector3 min = map.CoordinatesToWorldPosition( (int)xMin, (int)yMax );
		Vector3 max = map.CoordinatesToWorldPosition( (int)xMax, (int)yMin );

		return Rect.MinMaxRect( min.x, min.y, max.x, max.y );
	}
}
