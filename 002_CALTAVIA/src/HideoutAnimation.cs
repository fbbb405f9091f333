/*
 * Cycles a SpriteRenderer through Sprites every Interval seconds, wrapping to the first sprite,
 * and skips frames while the object is inactive.
 */
using UnityEngine;

public class HideoutAnimation : MonoBehaviour
{
	public float Interval;
	public Sprite[] Sprites;
	SpriteRenderer Renderer;
	int CurrentIndex;

	void Start()
	{
		CurrentIndex = 0;
		Renderer = GetComponent<SpriteRenderer>();

		// A random first delay of 0.1 to 1 second staggers the instances.
		InvokeRepeating("NextFrame", Random.Range(0.1f, 1.0f), Interval);
	}

	void NextFrame()
	{
		if (gameObject.activeInHierarchy)
		{
			CurrentIndex++;
			if (CurrentIndex >= Sprites.Length)
			{
				CurrentIndex = 0;
			}
			Renderer.sprite = Sprites[CurrentIndex];
		}
	}
}
