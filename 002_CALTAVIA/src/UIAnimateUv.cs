/*
 * Scrolls a UITexture horizontally by moving its UV rect, and can copy a sprite's fill amount onto
 * it. It also runs in the editor. Outside the editor, devices below PerformanceClass.High disable
 * it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIAnimateUv : MonoBehaviour
{
	public UITexture AnimatedTexture;
	public float Speed;

	public UISprite CopyFillAmount;

	public float TextureRectHeight;
	public float TextureRectOffsetY;

	public float TextureWidth;


	void Start()
	{
		if (!Application.isEditor && GameApi.DeviceClass < PerformanceClass.High) {
			enabled = false;
		}

		// This overwrites any AnimatedTexture assigned in the inspector with the texture on this
		// GameObject.
		AnimatedTexture = GetComponent<UITexture> ();
	}

	void Update()
	{
		if(CopyFillAmount != null)
		{
			AnimatedTexture.fillAmount = CopyFillAmount.fillAmount;
		}

		// Only the x offset accumulates. For example, a Speed of 0.5 moves it by 0.5 UV units per
		// second whatever the frame rate, while y, width and height are reset from the fields each
		// frame.
		AnimatedTexture.uvRect = new Rect(AnimatedTexture.uvRect.position.x + Speed * Time.deltaTime, TextureRectOffsetY, TextureWidth, TextureRectHeight);
	}
}
