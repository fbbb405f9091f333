/*
 * Turns a warning light on and plays its animation while the alert level is above zero. It stops
 * the light once the level drops back to zero.
 */
using UnityEngine;

public class WarningLightAnimation : MonoBehaviour 
{
	public SpriteRenderer LightRenderer;
	public Animation LightAnimation;

	void Update () 
	{
		if(!LightAnimation.isPlaying && GameApi.Instance.IncomingCollisions.AlertLevel > 0)
		{
			LightRenderer.enabled = true;
			LightAnimation.Play();
		}
		else if(LightAnimation.isPlaying && GameApi.Instance.IncomingCollisions.AlertLevel == 0)
		{
			LightAnimation.Stop();
			LightRenderer.enabled = false;
		}
	}
}
