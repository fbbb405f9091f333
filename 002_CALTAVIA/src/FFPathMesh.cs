/*
 * Builds a flat ribbon mesh of constant width along an FFPath and puts it on this object's
 * MeshFilter. GetPoints cuts each inner corner of the path into three points: before the corner,
 * at the corner and after it. Each point's w holds the distance from the point before it, and
 * Offset is added to every point. Render walks those points and fills the shared public lists
 * through PushPoint, PushPoint2 and PushTriangle, which form triangles from indices counted back
 * from the newest vertex, so the order of pushes decides the triangles. Refresh rebuilds the mesh
 * from the lists without walking the path again.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mesh generation.
/// </summary>
public class FFPathMesh : MonoBehaviour
{
	/// <summary>
	/// The path.
	/// </summary>
	public FFPath Path;
	
	/// <summary>
	/// The path thickness.
	/// </summary>
	public float Thickness;
	
	/// <summary>
	/// Path offset.
	/// </summary>
	public Vector3 Offset;
	
	// Mesh generation...
	public List<Vector3> newVertices;
	public List<Vector3> newNormals;
	public List<Vector2> newUV;
	public List<int> newTriangles;
	
	public MeshRenderer meshRenderer;
	
	public void SetColor(Color color)
	{
		// The MeshRenderer is looked up once and then cached; if the object has none, the call
		// does nothing.
		if (meshRenderer == null) {
			meshRenderer = GetComponent<MeshRenderer>();
		}
		
		if (meshRenderer != null) {
			meshRenderer.material.color = color;
		}
	}
	
	/// <summary>
	/// Gets the points.
	/// </summary>
	/// <returns>The points.</returns>
	IEnumerable<Vector4> GetPoints()
	{
		Vector3 n = Vector3.zero;
		Vector3 v = Vector3.zero;
		Vector3 c = Vector3.zero;
		Vector3 p1 = Vector3.zero;
		Vector3 p2 = Vector3.zero;
		Vector3 p = Vector3.zero;
		
		float angle = 0.0f;
		float m = 0.0f;
		
		int i = 0;
		foreach (Vector4 _p in Path.GetPoints()) {
			p = _p;
			if (i == 0) {
				p1 = p;
				yield return _p + (Vector4)Offset;
			} else if (i == 1) {
				p2 = p;
			} else {
				
				// Half of the corner angle at p2, in radians. m = Thickness·cot(half angle) is how
				// far before and after the corner the path is cut. Example: the corner
				// (20,10),(20,0),(30,0) has a right angle, so the half angle is 45° and m equals
				// Thickness.
				angle = Vector3.Angle(p1 - p2, p - p2) * Mathf.Deg2Rad * 0.5f;
				m = Mathf.Abs(Thickness / Mathf.Sin(angle) * Mathf.Cos(angle));

				v = p2 - p1;
				// This point lies m short of p2 on the incoming segment, and its w is the
				// remaining length |v| − m from p1.
				c = p1 + v * (1 - m / v.magnitude);
				yield return (new Vector4(c.x, c.y, c.z, v.magnitude - m)) + (Vector4)Offset;

				c = p1 + v;
				yield return (new Vector4(c.x, c.y, c.z, m)) + (Vector4)Offset;

				// This point lies m past the corner on the outgoing segment; it becomes p1, so the
				// next segment is measured from it.
				v = (p - p2).normalized * m;
				c = p2 + v;
				yield return (new Vector4(c.x, c.y, c.z, m)) + (Vector4)Offset;
				
				p1 = c;
				p2 = p;
			}
			i++;
		}
		
		// The closing point is the last path point, and its w is the distance from the last cut
		// point.
		yield return (new Vector4(p2.x, p2.y, p2.z, (p2 - p1).magnitude)) + (Vector4)Offset;
	}
	
	/// <summary>
	/// Render mesh.
	/// </summary>
	public void Render()
	{
		// New lists are made on each call, because the push helpers index back from the list ends.
		newVertices = new List<Vector3>();
		newNormals = new List<Vector3>();
		newUV = new List<Vector2>();
		newTriangles = new List<int>();
		
		Vector3 a = Vector3.zero;
		Vector3 b = Vector3.zero;

		Vector3 c = Vector3.zero;  //points
		Vector3 d = Vector3.zero;
		Vector3 e = Vector3.zero;
		Vector3 g = Vector3.zero;

		int k = 0;
		float uv = 0;

		float angle = 0.0f;

		foreach (Vector4 p in GetPoints()) {
			g = p;
			if (k == 0) {
				d = g;
				//first point
			} else if (k == 1) {
				a = Vector3.Cross(g - d, Vector3.forward).normalized;
				b = a * Thickness;
				
				// Start cap: a point Thickness behind the start, then the two edge points d ± b.
				// The third push adds the cap triangle; code 1 on the second push adds nothing
				// because fewer than three vertices exist.
				PushPoint(d + (d - g).normalized * Thickness, new Vector2(-Thickness, 0.5f), 0);
				PushPoint(d + b, new Vector2(0, 0), 1);
				PushPoint(d - b, new Vector2(0, 1));
				
				e = g;
				uv += p.w;

			} else {
				// a is perpendicular to the sum of the incoming and outgoing directions. Dividing
				// Thickness by the sine of a's angle to the segment keeps each edge Thickness away
				// from both segments.
				a = (Vector3.Cross(((g - e).normalized + (e - d).normalized), Vector3.forward)).normalized;
				
				angle = Vector3.Angle(a, e - g) * Mathf.Deg2Rad;
				b = a * (Thickness / Mathf.Sin(angle));

				// c averages the previous edge pair and this pair, which gives the centre of the
				// segment's quad. The three PushPoint2 calls and the PushTriangle call fan four
				// triangles around c. U is the path length, and c sits half a segment back.
				c = (newVertices[newVertices.Count - 1] + newVertices[newVertices.Count - 2] + (e + b) + e - b) / 4.0f;
				
				PushPoint2(c, new Vector2(uv - (e - d).magnitude / 2, 0.5f), 3, 2);
				PushPoint2(e + b, new Vector2(uv, 0), 4, 2);
				PushPoint2(e - b, new Vector2(uv, 1), 3, 4);
				
				PushTriangle(1, 2, 3);
				
				d = e;
				e = g;
				
				uv += p.w;
			}
			k++;
		}
		
		// The last segment gets two plain triangles instead of a fan, and then an end-cap point
		// Thickness past the end.
		a = Vector3.Cross(e - d, Vector3.forward).normalized;
		b = a * Thickness;
		
		PushPoint(e + b, new Vector2(uv, 0), 1);
		PushPoint(e - b, new Vector2(uv, 1));
		
		c = e;
		PushPoint(c + (e - d).normalized * Thickness, new Vector2(uv + Thickness, 0.5f), 1);

		Mesh mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
		// Vertices are set before triangles because Unity checks triangle indices against the
		// current vertex count.
		mesh.vertices = newVertices.ToArray();
		mesh.uv = newUV.ToArray();
		mesh.triangles = newTriangles.ToArray();
		mesh.normals = newNormals.ToArray();
	}
	
	[ContextMenu("Demo")]
	public void Demo()
	{
		Path = new FFPath(new Vector2[] { new Vector2(0, 0),
			                              new Vector2(10, 0),
			                              new Vector2(20, 10),
			                              new Vector2(20, 0), 
			                              new Vector2(30, 0),
			                              new Vector2(30, -10), 
			                              new Vector2(20, -10), 
			                              new Vector2(20, -20), 
			                              new Vector2(10, -10), 
			                              new Vector2(0, -10) }, 0);
		Render();
	}
	
	[ContextMenu("Refresh")]
	public void Refresh()
	{
		// The lists are not recomputed here, so Render must already have filled them.
		Mesh mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
		mesh.vertices = newVertices.ToArray();
		mesh.uv = newUV.ToArray();
		mesh.triangles = newTriangles.ToArray();
		mesh.normals = newNormals.ToArray();
	}
	
	void PushPoint(Vector3 p, Vector2 uv, int triangleCode = 0)
	{
		newVertices.Add(p);
		newNormals.Add(Vector3.back);
		newUV.Add(uv);
		
		int k = newVertices.Count;
		if (k >= 3) {
			// Code 0 adds the three newest vertices, newest first; code 1 swaps the older two of
			// them; any other code adds no triangle.
			switch (triangleCode) {
			case 0:
				newTriangles.Add(k - 1);
				newTriangles.Add(k - 2);
				newTriangles.Add(k - 3);
				break;
			
			case 1:
				newTriangles.Add(k - 1);
				newTriangles.Add(k - 3);
				newTriangles.Add(k - 2);
				break;
			}
		}
	}
	
	void PushPoint2(Vector3 p, Vector2 uv, int p1, int p2)
	{
		newVertices.Add(p);
		newNormals.Add(Vector3.back);
		newUV.Add(uv);
		
		int k = newVertices.Count;
		// The offsets p1 and p2 count back from the list's end, with the new vertex counted as 1.
		newTriangles.Add(k - 1);
		newTriangles.Add(k - p1);
		newTriangles.Add(k - p2);
	}
	
	void PushTriangle(int p0, int p1, int p2)
	{
		int k = newVertices.Count;
		newTriangles.Add(k - p0);
		newTriangles.Add(k - p1);
		newTriangles.Add(k - p2);
	}
	
	static float GetSide(Vector3 a, Vector3 b, Vector3 c)
	{
		// The sign of the 2D cross product tells which side of the line a→b point c lies on in the
		// XY plane; Mathf.Sign returns 1 when the points are collinear.
		return Mathf.Sign((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x));
	}
}
