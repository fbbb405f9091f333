using UnityEngine;

/// <summary>
/// Blur pass on a camera that keeps its result in a texture instead of the screen. It is switched
/// on only around a manual Camera.Render(); LastRenderered is the texture that render's blurred
/// picture is kept in, at 1/Downsample of the screen size.
/// </summary>
public class SuperBlurBlitToTexture : MonoBehaviour
{
	public int Downsample = 2;

	public Texture LastRenderered { get; private set; }

	void OnEnable()
	{
		int width = Mathf.Max(1, Screen.width / Mathf.Max(1, Downsample));
		int height = Mathf.Max(1, Screen.height / Mathf.Max(1, Downsample));
		if(LastRenderered == null || LastRenderered.width != width || LastRenderered.height != height)
		{
			LastRenderered = new Texture2D(width, height);
		}
	}
}
