/*
 * Shows one of eight assigned sprites on a SpriteRenderer to match a compass direction, switching
 * the sprite only when the direction actually changes.
 */
using UnityEngine;

public class FFVehicleSprite : MonoBehaviour 
{
	public enum DirectionType
	{
		N,
		NW,
		W,
		SW,
		S,
		SE,
		E,
		NE
	}

	public Sprite 	N;
	public Sprite 	NW;
	public Sprite 	W;
	public Sprite 	SW;
	public Sprite 	S;
	public Sprite 	SE;
	public Sprite 	E;
	public Sprite 	NE;

	/// <summary>
	/// Defaults to N, the first enum member, so setting Direction to N on a fresh instance changes
	/// no sprite.
	/// </summary>
	private DirectionType	_Direction;

	public SpriteRenderer	MySpriteRenderer;

	public DirectionType Direction
	{
		get { return _Direction; }
		set {
			// Skipping equal values avoids reassigning the same sprite every frame when a caller
			// sets the direction continuously.
			if (_Direction != value)
			{
				_Direction = value;
				UpdateSprite();
			}
		}
	}

	void Start()
	{
		// An explicitly assigned renderer takes precedence; otherwise the one on this object is
		// used.
		if (MySpriteRenderer == null)
		{
			MySpriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	void UpdateSprite()
	{
		switch (Direction)
		{
			case DirectionType.N:
				MySpriteRenderer.sprite = N;
				break;
			case DirectionType.E:
				MySpriteRenderer.sprite = E;
				break;
			case DirectionType.W:
				MySpriteRenderer.sprite = W;
				break;
			case DirectionType.S:
				MySpriteRenderer.sprite = S;
				break;
			case DirectionType.NE:
				MySpriteRenderer.sprite = NE;
				break;
			case DirectionType.SE:
				MySpriteRenderer.sprite = SE;
				break;
			case DirectionType.NW:
				MySpriteRenderer.sprite = NW;
				break;
			case DirectionType.SW:
				MySpriteRenderer.sprite = SW;
				break;
		}
	}
}
