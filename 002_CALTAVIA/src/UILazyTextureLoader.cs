using UnityEngine;

// Defined usage: 
// Attach to the GameObject with the texture and assign property 'TextureName'
public abstract class UILazyTextureLoader : MonoBehaviour
{
	public string TextureName;

	/// <summary>
	/// Returns the UITexture attached to the GameObject.
	/// </summary>
	/// <value>The NGUI texture.</value>
	internal UITexture NguiTexture { get { return GetComponent<UITexture>(); } }

	void Start()
	{
		if (!string.IsNullOrEmpty(this.TextureName))
			this.ReloadTexture();
	}

	/// <summary>
	/// A null or empty name shows the transparent placeholder without requesting a texture.
	/// </summary>
	public void SetTexture(string textureName)
	{
		TextureName = textureName;
		if (!string.IsNullOrEmpty(this.TextureName))
		{
			this.ReloadTexture();
		}
		else
		{
			this.SetMockTexture();
		}
	}

	/// <summary>
	/// Sets a transparent 16x16 placeholder texture.
	/// </summary>
	public virtual void SetMockTexture()
	{
		// Each call builds and applies a new 16x16 fully transparent texture.
		Texture2D texture = new Texture2D(16, 16, TextureFormat.RGBA32, false);
		
		var colors = new Color[16 * 16];
		for (int i = 0; i < colors.Length; ++i)
			colors[i] = Color.clear;
		texture.SetPixels(0, 0, 16, 16, colors);
		texture.Apply();
		
		NguiTexture.mainTexture = texture;
		NguiTexture.mainTexture.wrapMode = TextureWrapMode.Repeat;
	}

	/// <summary>
	/// Revert to mock texture and request real texture
	/// </summary>
	private void ReloadTexture()
	{
		// The placeholder is shown first, so a stale texture does not stay visible while the
		// subclass loads the real one.
		SetMockTexture();
		OnTextureRequested();
	}

	/// <summary>
	/// Override this method to load the real texture.
	/// </summary>
	public virtual void OnTextureRequested()
	{
	}
}
