/// <summary>
/// Serializable setting for one arrow: the side it attaches to, its shape, and a length override.
/// </summary>
[System.Serializable]
public class ArrowConnectionConfiguration {
	public enum ArrowSlot {
		Top,
		Bottom,
		Left,
		Right
	}

	public enum ArrowType {
		Simple,
		SimpleConnector,
		CornerLeft,
		CornerRight,
		TreeAll
	}

	public ArrowSlot Slot;
	public ArrowType Arrow;
	public int OverwriteLength;
}
