/*
 * Tints the sprite slightly on start by picking each colour channel between 0.9 and 1, with alpha
 * 1.
 */
using UnityEngine;

public class RandomizeColor : MonoBehaviour 
{
    public SpriteRenderer Renderer;

	// Use this for initialization
	void Start () 
    {
        Renderer.color = new Color(UnityEngine.Random.Range(0.9f, 1f), UnityEngine.Random.Range(0.9f, 1f), UnityEngine.Random.Range(0.9f, 1f));
	}	
}
