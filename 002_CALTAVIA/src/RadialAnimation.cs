/*
 * Ping-pongs the sprite's fill between empty and full at Speed per second, flipping the sprite's
 * invert flag each time an end is reached.
 */
using UnityEngine;

public class RadialAnimation : MonoBehaviour {

	public UISprite Sprite;

	public float Speed;

	bool Forward;
	// Use this for initialization
	void Start () {
		Forward = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (Forward)
		{
			Sprite.fillAmount -= Time.deltaTime * Speed;
		}
		else
		{
			Sprite.fillAmount += Time.deltaTime * Speed;
		}

		if (Forward && Sprite.fillAmount <= 0.0f)
		{
			Forward = false;
			Sprite.invert = true;
		}

		if (!Forward && Sprite.fillAmount >= 1.0f)
		{
			Forward = true;
			Sprite.invert = false;
		}
	}
}
