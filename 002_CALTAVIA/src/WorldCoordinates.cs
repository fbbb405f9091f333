/// <summary>
/// Map coordinate pair that starts at -1,-1 and counts as valid once both values are non-negative.
/// </summary>
public sealed class WorldCoordinates {

	public int PosX = -1;
	public int PosY = -1;

	public bool IsValid {
		get {
			return PosX >= 0 && PosY >= 0;
		}
	}

	public override string ToString() {
		return string.Format("X: {0} Y: {1}", this.PosX, this.PosY);
	}
}
