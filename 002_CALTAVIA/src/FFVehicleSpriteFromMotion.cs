/*
 * Each frame, measures how far this object moved since the previous frame and turns that movement
 * into one of eight compass directions for an FFVehicleSprite. When the object has not moved, the
 * previous direction stays.
 */
using UnityEngine;

public class FFVehicleSpriteFromMotion : MonoBehaviour 
{
	public FFVehicleSprite	MyVehicleSprite;

	private Vector3	LastPosition;

	void Start()
	{
		if (MyVehicleSprite == null)
		{
			MyVehicleSprite = GetComponent<FFVehicleSprite>();
		}
	}

	void Update()
	{
		Vector3	Dif = transform.position - LastPosition;

		if (Dif.magnitude > 0)
		{
			MyVehicleSprite.Direction = DirectionFromMotion(Dif.x, Dif.y);
		}

		// Stored after comparing, so the next frame measures only this frame's movement.
		LastPosition = transform.position;
	}

	public FFVehicleSprite.DirectionType DirectionFromMotion(double dX, double dY)
	{
		// Pure vertical or horizontal movement is handled first so the ratio below never divides
		// by zero.
		if (dX == 0)
		{
			return (dY > 0) ? FFVehicleSprite.DirectionType.N : FFVehicleSprite.DirectionType.S;
		}

		if (dY == 0)
		{
			return (dX > 0) ? FFVehicleSprite.DirectionType.E : FFVehicleSprite.DirectionType.W;
		}

		// The thresholds are tan(22.5°) ≈ 0.414 and tan(67.5°) ≈ 2.414, the edges of 45° sectors,
		// applied to dX/dY. For example, dX=1, dY=1 gives 1 and NE; dX=1, dY=-1 gives -1 and SE.
		double Ratio;
		if (dX >= 0)
		{
			Ratio = dX / dY;

			if (Ratio <= -2.4142135624)
			{
				return FFVehicleSprite.DirectionType.E;
			}
			else if (Ratio <= -0.4142135624)
			{
				return FFVehicleSprite.DirectionType.SE;
			}
			else if (Ratio <= 0.4142135624)
			{
				return (dY > 0) ? FFVehicleSprite.DirectionType.N : FFVehicleSprite.DirectionType.S;
			}
			else if (Ratio <= 2.4142135624)
			{
				return FFVehicleSprite.DirectionType.NE;
			}
			else
			{
				return FFVehicleSprite.DirectionType.E;
			}
		}
		else
		{
			// With dX negative, the same ratio bands map to the western half: dX=-1, dY=1 gives -1
			// and NW; dX=-1, dY=-1 gives 1 and SW.
			Ratio = dX / dY;

			if (Ratio <= -2.4142135624)
			{
				return FFVehicleSprite.DirectionType.W;
			}
			else if (Ratio <= -0.4142135624)
			{
				return FFVehicleSprite.DirectionType.NW;
			}
			else if (Ratio <= 0.4142135624)
			{
				return (dY > 0) ? FFVehicleSprite.DirectionType.N : FFVehicleSprite.DirectionType.S;
			}
			else if (Ratio <= 2.4142135624)
			{
				return FFVehicleSprite.DirectionType.SW;
			}
			else
			{
				return FFVehicleSprite.DirectionType.W;
			}
		}
	}

}
