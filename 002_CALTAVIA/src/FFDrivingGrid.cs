using UnityEngine;

/// <summary>
/// Routes vehicles along the streets of the isometric map, which run along the two tile diagonals.
/// </summary>
public class FFDrivingGrid : MonoBehaviour
{
    public WorldMap WorldMap;

    /// <summary>
    /// World positions from the start tile to the target tile, turning at most once.
    /// </summary>
    public Vector2[] GetPath(int fromX, int fromY, int toX, int toY)
    {
        Vector2 from = WorldMap.CoordinatesToWorldPosition(fromX, fromY);
        Vector2 to = WorldMap.CoordinatesToWorldPosition(toX, toY);

        // One diagonal step moves half a tile in x and half a tile in y.
        float stepX = WorldMap.TileSizeX / 2f;
        float stepY = WorldMap.TileSizeY / 2f;
        float rising = ((to.x - from.x) / stepX + (to.y - from.y) / stepY) / 2f;
        float falling = ((to.x - from.x) / stepX - (to.y - from.y) / stepY) / 2f;

        if (Mathf.Abs(rising) < 0.001f || Mathf.Abs(falling) < 0.001f)
        {
            return new Vector2[] { from, to };
        }

        Vector2 corner = new Vector2(from.x + rising * stepX, from.y + rising * stepY);
        return new Vector2[] { from, corner, to };
    }
}
