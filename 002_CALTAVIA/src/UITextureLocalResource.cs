/*
 * When the texture is requested, loads TextureName as a local resource and assigns it to the NGUI
 * texture.
 */
using UnityEngine;

public class UITextureLocalResource : UILazyTextureLoader
{
    public string ResourcePath;
    public bool UseRootResourceDirectory;

    public override void OnTextureRequested()
    {
        var path = string.Empty;
        // Root mode builds ResourcePath/TextureName. Otherwise the game prefix is prepended with
        // no separator, so prefix P, path Units and name X give PUnits/X.
        if (UseRootResourceDirectory)
        {
            path = string.Format("{0}/{1}", ResourcePath, TextureName);
        }
        else
        {
            path = string.Format("{0}{1}/{2}", GameResources.GameResourcePathPrefix, ResourcePath, TextureName);

        }
        FFResourcesManager.LoadByName<Texture>(path,
            (obj) =>
            {
                NguiTexture.mainTexture = obj;
            });
    }
}
