using UnityEngine;

/// <summary>
/// UI arrow connector. Generates the e.g. building specific connector arrows.
/// </summary>
public class UIArrowConnection : MonoBehaviour {
	public const string SpriteNameSimple = "ui_techtree_arrow_bottom";
	public const string SpriteNameTreeAll = "ui_techtree_arrow-connector_bottom";
	public const string SpriteNameTreeMidLeft = "ui_techtree_arrow-connector_left";
	public const string SpriteNameTreeMidRight = "ui_techtree_arrow-connector_right";
	public const string SpriteNameTreeLeftRight = "ui_techtree_arrow-connector_lr";
	public const string SpriteNameConnector = "ui_techtree_arrow-connector_interconnect";
	public const string SpriteNameLine = "ui_techtree_arrow-connector_line";
	public const string SpriteNameEnding = "ui_techtree_arrow-end_bottom";
	public const string SpriteNameCorner = "ui_techtree_arrow-connector_corner_r";

	/// <summary>
	/// Used UI Atlas that includes the displayed connectors.
	/// </summary>
	public UIAtlas UsedAtlas;

	/// <summary>
	/// Current generated arrow configurations. Cached to regenerate on reposition.
	/// </summary>
	public ArrowConnectionConfiguration[] Current;

	/// <summary>
	/// Top arrow container.
	/// </summary>
	public GameObject SlotTop;

	/// <summary>
	/// Bottom arrow container.
	/// </summary>
	public GameObject SlotBottom;

	/// <summary>
	/// Left arrow container.
	/// </summary>
	public GameObject SlotLeft;

	/// <summary>
	/// Right arrow container.
	/// </summary>
	public GameObject SlotRight;

	/// <summary>
	/// The base height of a normal connector. Since they are full height.
	/// </summary>
	public int BaseSpriteHeight;

	/// <summary>
	/// The base width of a normal connector. Since they are full width.
	/// </summary>
	public int BaseSpriteWidth;

	/// <summary>
	/// The line sprite width. For horizontal lines only.
	/// </summary>
	public int LineSpriteWidth;

	/// <summary>
	/// The line sprite height. For vertical lines only.
	/// </summary>
	public int LineSpriteHeight;

	/// <summary>
	/// The line ending width (mainly for horizontal lines).
	/// </summary>
	public int LineEndingWidth;

	/// <summary>
	/// The line ending height 
	/// </summary>
	public int LineEndingHeight;

	/// <summary>
	/// Default line ending offset.
	/// </summary>
	public Vector3 LineEndingOffset;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		// Rebuilds arrows cached in Current, so configurations assigned before Start are drawn;
		// Current must not be null here.
		if (Current.Length > 0) {
			SetConfiguration(Current);
		}
	}

	/// <summary>
	/// Sets the arrow configuration.
	/// </summary>
	/// <param name="arrows">Arrows.</param>
	public void SetConfiguration(ArrowConnectionConfiguration[] arrows) {
		Current = arrows;
		Execute();
	}

	/// <summary>
	/// Execute.
	/// </summary>
	private void Execute() {
		// Old arrows are removed first so repeated calls replace the arrows instead of stacking
		// them.
		ClearSlots();

		// create the arrows according to the arrow configurations
		foreach (ArrowConnectionConfiguration conn in Current) {
			GenerateArrow(conn);
		}
	}

	/// <summary>
	/// Clears the slots.
	/// </summary>
	private void ClearSlots() {
		SlotTop.transform.Clear();
		SlotBottom.transform.Clear();
		SlotLeft.transform.Clear();
		SlotRight.transform.Clear();
	}

	/// <summary>
	/// Generates an arrow.
	/// </summary>
	/// <param name="arrowConfig">Arrow config.</param>
	private void GenerateArrow(ArrowConnectionConfiguration arrowConfig) {

		GameObject container = null;

		switch (arrowConfig.Slot) {
		case ArrowConnectionConfiguration.ArrowSlot.Bottom:
			container = SlotBottom;
			break;
		case ArrowConnectionConfiguration.ArrowSlot.Top:
			container = SlotTop;
			break;
		case ArrowConnectionConfiguration.ArrowSlot.Left:
			container = SlotLeft;
			break;
		case ArrowConnectionConfiguration.ArrowSlot.Right:
			container = SlotRight;
			break;
		}

		// A slot value outside the four cases leaves container null.
		UISprite sprite = NGUITools.AddChild<UISprite>(container);
		sprite.atlas = UsedAtlas;
		sprite.type = UIBasicSprite.Type.Sliced;
		sprite.pivot = UIWidget.Pivot.Top;
		sprite.width = BaseSpriteWidth;
		sprite.height = BaseSpriteHeight;
		sprite.transform.localPosition = Vector3.zero;

		switch (arrowConfig.Arrow) {
			case ArrowConnectionConfiguration.ArrowType.Simple:
				sprite.spriteName = SpriteNameSimple;
				// OverwriteLength extends the base length, for example a base height of 40 with
				// OverwriteLength 20 gives 60.
				sprite.height = BaseSpriteHeight + arrowConfig.OverwriteLength;
				break;
			case ArrowConnectionConfiguration.ArrowType.CornerLeft:
				sprite.spriteName = SpriteNameCorner;
				sprite.pivot = UIWidget.Pivot.TopLeft;
				sprite.width = BaseSpriteWidth + arrowConfig.OverwriteLength;
				CreateExtendedLineEnding(sprite);
				break;
			case ArrowConnectionConfiguration.ArrowType.CornerRight:
				// Both corners share one sprite; the right corner is the left one mirrored,
				// pivoted at its right edge so it grows leftward.
				sprite.spriteName = SpriteNameCorner;
				sprite.pivot = UIWidget.Pivot.TopRight;
				sprite.flip = UIBasicSprite.Flip.Horizontally;
				sprite.width = BaseSpriteWidth + arrowConfig.OverwriteLength;
				CreateExtendedLineEnding(sprite);
				break;
			case ArrowConnectionConfiguration.ArrowType.SimpleConnector:
				sprite.height = BaseSpriteHeight + arrowConfig.OverwriteLength;
				sprite.spriteName = SpriteNameConnector;
				break;
			case ArrowConnectionConfiguration.ArrowType.TreeAll:
				sprite.spriteName = SpriteNameTreeAll;
				
				// A TreeAll arrow gets one support line to each side, each finished with its own
				// ending.
				CreateSupportLine(UIWidget.Pivot.Left, arrowConfig, sprite);
				CreateSupportLine(UIWidget.Pivot.Right, arrowConfig, sprite);
				break;
		}
	}

	/// <summary>
	/// Creates the extended line ending for corner pieces.
	/// </summary>
	/// <param name="newWidget">New widget.</param>
	private void CreateExtendedLineEnding(UISprite newWidget) {
		UISprite ending = NGUITools.AddChild<UISprite>(newWidget.gameObject);
		ending.atlas = UsedAtlas;
		ending.spriteName = SpriteNameEnding;
		ending.pivot = UIWidget.Pivot.Top;

		// The ending sits at the far end of the corner at half its height, so a width of 50 and
		// height of 30 puts it at (50, -15) or, when mirrored, at (-50, -15).
		if (newWidget.flip == UIBasicSprite.Flip.Nothing) {
			ending.transform.localPosition = new Vector3(newWidget.width, -newWidget.height / 2, 0f);
		} else if (newWidget.flip == UIBasicSprite.Flip.Horizontally) {
			// The mirrored corner flips the ending vertically and pivots it at the bottom, so
			// after the 90 degree turn it still points outward.
			ending.pivot = UIWidget.Pivot.Bottom;
			ending.flip = UIBasicSprite.Flip.Vertically;
			ending.transform.localPosition = new Vector3(-newWidget.width, -newWidget.height / 2, 0f);
		}

		ending.width = LineEndingWidth;
		ending.height = LineEndingHeight;
		ending.transform.localRotation = Quaternion.Euler(0, 0, 90);
	}

	/// <summary>
	/// Creates the support line.
	/// </summary>
	/// <param name="direction">Direction.</param>
	/// <param name="arrowConfig">Arrow config.</param>
	/// <param name="newWidget">New widget.</param>
	private void CreateSupportLine(UIWidget.Pivot direction, ArrowConnectionConfiguration arrowConfig, UISprite newWidget) {
		UISprite line = NGUITools.AddChild<UISprite>(newWidget.gameObject);
		line.atlas = UsedAtlas;
		line.spriteName = SpriteNameLine;
		line.pivot = direction;
		line.type = UIBasicSprite.Type.Sliced;
		line.transform.localPosition = new Vector3(0, -newWidget.height / 2, 0f);

		// Top and bottom slots use the horizontal line width and left and right slots use the
		// vertical line height; the line's height is the base sprite height.
		line.width = (arrowConfig.Slot == ArrowConnectionConfiguration.ArrowSlot.Top || arrowConfig.Slot == ArrowConnectionConfiguration.ArrowSlot.Bottom ? LineSpriteWidth : LineSpriteHeight);
		line.height = BaseSpriteHeight;

		CreateLineEnding(direction, newWidget, line);
	}

	/// <summary>
	/// Creates the line ending.
	/// </summary>
	/// <param name="direction">Direction.</param>
	/// <param name="parentWidget">Parent widget.</param>
	/// <param name="pivotSprite">Pivot sprite.</param>
	private void CreateLineEnding(UIWidget.Pivot direction, UISprite parentWidget, UISprite pivotSprite) {
		// The ending is parented to the arrow sprite, not the line, so its position is measured
		// from the arrow's pivot.
		UISprite ending = NGUITools.AddChild<UISprite>(parentWidget.gameObject);
		ending.atlas = UsedAtlas;
		ending.spriteName = SpriteNameEnding;
		ending.pivot = direction;
		ending.width = LineEndingWidth;
		ending.height = LineEndingHeight;
		// The ending sits beyond the line's width plus the offset, on the side given by direction,
		// for example width 100 with offset x 5 puts it at -105 for Left and at 105 for Right.
		ending.transform.localPosition = (UIWidget.Pivot.Left == direction ? new Vector3(-pivotSprite.width - LineEndingOffset.x, LineEndingOffset.y, 0) : new Vector3(pivotSprite.width + LineEndingOffset.x, LineEndingOffset.y, 0));
	}

	/// <summary>
	/// Raises the draw gizmos selected event.
	/// </summary>
	private void OnDrawGizmosSelected() {
	}
}
