/*
 * Each frame, every widget in States eases toward a position and opacity set by its index. The one
 * at ActiveState moves to its local origin at full alpha, lower indices slide toward the left
 * offset and higher ones toward the right, fading out.
 */
using UnityEngine;

public class UIViewContentStates : MonoBehaviour
{
	
	public UIWidget[] States;
	/// <summary>
	/// If this is outside the array's range, every widget slides out: negative values send all of
	/// them right.
	/// </summary>
	public int ActiveState;
	public Vector3 InactiveOffsetRight = new Vector3(1000, 0, 0);
	public Vector3 InactiveOffsetLeft = new Vector3(-1000, 0, 0);

	void Update()
	{


		for (int i = 0; i < States.Length; i++)
		{
			UIWidget State = States[i];

			if (ActiveState == i)
			{
				// A factor of 10 * deltaTime covers a fixed share of the remaining gap each frame.
				// At 60 fps that is about 0.17, so motion slows as it nears the target. Lerp
				// clamps the factor at 1 on slow frames.
				State.transform.localPosition = Vector3.Lerp(State.transform.localPosition, Vector3.zero, 10 * Time.deltaTime);
				State.alpha = Mathf.Lerp(State.alpha, 1, 10 * Time.deltaTime);
			}
			else
			{
				if (i > ActiveState)
				{
					State.transform.localPosition = Vector3.Lerp(State.transform.localPosition, InactiveOffsetRight, 10 * Time.deltaTime);
					State.alpha = Mathf.Lerp(State.alpha, 0, 10 * Time.deltaTime);
				}
				else if (i < ActiveState)
				{
					State.transform.localPosition = Vector3.Lerp(State.transform.localPosition, InactiveOffsetLeft, 10 * Time.deltaTime);
					State.alpha = Mathf.Lerp(State.alpha, 0, 10 * Time.deltaTime);
				}

				
				
			}

		}

	}
}
