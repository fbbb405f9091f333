/*
 * When the texture is requested, loads TextureName from a named asset bundle ("media" by default)
 * and assigns it to the NGUI texture.
 */
using UnityEngine;

public class UITextureAssetBundle : UILazyTextureLoader
{
    public string AssetBundleName = "media";

    public override void OnTextureRequested()
    {
        FFAssetBundleManager.LoadByName<Texture>(AssetBundleName, (obj) =>
        {
            NguiTexture.mainTexture = obj;
        }, TextureName);
    }
}
