using UnityEngine;

/// <summary>
/// The picture of the selected tile, building or troop in the world info box.
/// </summary>
public class UIWorldInfoBoxImage : MonoBehaviour
{
    public UI2DSprite Image;

    public void ShowImage(ITileInfoProvider info)
    {
        Sprite sprite = info.GetSprite();
        Image.sprite2D = sprite;
        Image.enabled = (sprite != null);
    }
}
