using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A polyline in world space at a fixed depth.
/// </summary>
public class FFPath
{
    private Vector3[] Points;

    public FFPath(Vector2[] points, float z)
    {
        Points = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            Points[i] = new Vector3(points[i].x, points[i].y, z);
        }
    }

    /// <summary>
    /// x, y and z are the point; w is its distance from the point before, 0 for the first.
    /// </summary>
    public IEnumerable<Vector4> GetPoints()
    {
        for (int i = 0; i < Points.Length; i++)
        {
            float distance = (i == 0) ? 0f : Vector3.Distance(Points[i - 1], Points[i]);
            yield return new Vector4(Points[i].x, Points[i].y, Points[i].z, distance);
        }
    }
}
