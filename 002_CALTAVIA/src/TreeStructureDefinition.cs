/*
 * Asset type, creatable from the editor's Create menu, that describes a three-column tree as rows,
 * where each row holds per-column text, arrow connection configurations and a 2D offset.
 */
using UnityEngine;

[CreateAssetMenu]
public class TreeStructureDefinition : ScriptableObject {
	[System.Serializable]
	public struct TreeRow {
		public string Column1;
		public string Column2;
		public string Column3;

		public ArrowConnectionConfiguration[] Column1Arrow;
		public ArrowConnectionConfiguration[] Column2Arrow;
		public ArrowConnectionConfiguration[] Column3Arrow;

		public Vector2 Column1Offset;
		public Vector2 Column2Offset;
		public Vector2 Column3Offset;
	}

	public TreeRow[] Rows;
}
