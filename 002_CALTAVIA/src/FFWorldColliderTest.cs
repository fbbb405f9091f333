/*
 * Lays out a 10×10 field of floor sprites in a staggered, half-offset column grid and, in the
 * editor, maps the mouse position to both a rectangular grid cell and a staggered tile coordinate,
 * showing both on screen. CoordinatesToWorldPosition converts tile coordinates to world positions
 * for the floor.
 */
using UnityEngine;

public class FFWorldColliderTest : MonoBehaviour {

	public float TileSizeX;
	public float TileSizeY;
	public Sprite[] Sprites;

	public GameObject SceneRoot;
	public Camera Camera;

	public int TileX;
	public int TileY;
	public SpriteRenderer Selected;
	public SpriteRenderer[] Dict;

	public int DX;
	public int DY;

	// Use this for initialization
	void Start () {

		// s walks through Sprites cyclically, so with 3 sprites the tiles repeat 0,1,2,0,… in row
		// order.
		int s = 0;
		for (int y=0; y<10; y++) {
			for (int x=0; x<10; x++) {
				Sprite s1 = Sprites [s++ % Sprites.Length];

				GameObject o = new GameObject ("floor_" + x + "," + y);

				SpriteRenderer r = o.AddComponent<SpriteRenderer> ();
				r.sprite = s1;
				o.transform.position = CoordinatesToWorldPosition (x, y, 0f);
				o.transform.rotation = Quaternion.identity;
				o.transform.parent = SceneRoot.transform;

			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDrawGizmos()
	{
		Vector3 p1 = Input.mousePosition;
		p1.z = 0;
		Vector3 p2 = Camera.ScreenToWorldPoint (p1);

		Vector2 p3 = new Vector2(p2.x / TileSizeX, p2.y / TileSizeY);
		Vector2 p4 = new Vector2 (Mathf.Floor (p3.x), Mathf.Floor (p3.y));
		Vector2 p5 = p3 - p4;

		DX = (int)p4.x;
		DY = (int)p4.y;

		int tx, ty;

		// Each rectangular cell holds a diamond tile; the four corner triangles, tested by the
		// diagonal sums of the fractional position, belong to neighbouring tiles. For example,
		// fraction (0.1, 0.2) sums to 0.3 and falls in the bottom-left corner.
		if(p5.x+p5.y < 0.5f) {
			tx = (int)p4.x*2;
			ty = (int)-p4.y+1;
		} else if(p5.x+p5.y >= 1.5f) {
			tx = (int)p4.x*2+2;
			ty = (int)-p4.y;
		} else if(1.0f-p5.x+p5.y < 0.5f) {
			tx = (int)p4.x*2+2;
			ty = (int)-p4.y+1;
		} else if(1.0f-p5.x+p5.y >= 1.5f) {
			tx = (int)p4.x*2;
			ty = (int)-p4.y;
		} else { //in tile
			tx = (int)p4.x*2+1;
			ty = (int)-p4.y+1;
		}

		TileX = tx;
		TileY = ty-1;

		Gizmos.DrawWireCube (new Vector3 ((p4.x + 0.5f) * TileSizeX, (p4.y + 0.5f) * TileSizeY, 0f), new Vector3 (TileSizeX, TileSizeY, 0.1f));
	}

	void OnGUI()
	{
		GUILayout.Box (
			string.Format ("Grid: {0},{1}\nTile: {2} x {3}", DX, DY, TileX, TileY));
	}

	public Vector3 CoordinatesToWorldPosition(int coordX, int coordY, float overwriteZ = float.NegativeInfinity)
	{
		float yOffset = 0f;
		
		// Odd columns sit half a tile higher, and each column advances only half a tile width,
		// producing the staggered layout.
		if (coordX % 2 != 0)
		{
			yOffset = (float)TileSizeY / 2;
		}
		
		float x = (float)coordX * TileSizeX / 2;
		float y = (float)-coordY * TileSizeY + yOffset;
		// The double negation leaves z equal to y/100. For example, with TileSizeX=2 and
		// TileSizeY=1, coordinate (3,2) gives (3, -1.5, -0.015).
		float z = -(-(float)y) / 100;
		
		// NegativeInfinity marks "no override"; Start passes 0 so all floor tiles share one depth.
		if (overwriteZ != float.NegativeInfinity)
		{
			z = overwriteZ;
		}
		
		return new Vector3(x, y, z);
	}

}
