/*
 * Shows a package sprite, chosen by resource type and level, on a SpriteRenderer, a UI2DSprite or
 * both. ConfigurePackage picks the frame array for the type and then treats level as a one-based
 * index into it.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;

public class FFResourcePackageSprite : MonoBehaviour {
    public SpriteRenderer Renderer;
    public UI2DSprite UIRenderer;

    /// <summary>
    /// Sprites for transition...
    /// </summary>
    public Sprite[] Type1;
    public Sprite[] Type2;
    public Sprite[] Type3;
    public Sprite[] Type4;
    public Sprite[] Type5;
    public Sprite[] TypeAll;
    public Sprite[] TypeXp;
    public Sprite[] TypeCredits;
    public Sprite[] TypeEqPoints;

    public void ConfigurePackage(ResourceType resourceType, int level)
    {
        // A type with no case leaves frames null, so neither renderer changes.
        Sprite[] frames = null;
        switch (resourceType) {
            case ResourceType.TYPE_1: frames = Type1; break;
            case ResourceType.TYPE_2: frames = Type2; break;
            case ResourceType.TYPE_3: frames = Type3; break;
            case ResourceType.TYPE_4: frames = Type4; break;
            case ResourceType.TYPE_5: frames = Type5; break;
            case ResourceType.TYPE_ALL: frames = TypeAll; break;
            case ResourceType.TYPE_XP: frames = TypeXp; break;
            case ResourceType.CREDITS: frames = TypeCredits; break;
            case ResourceType.TYPE_EQ: frames = TypeEqPoints; break;
        }

        if (frames != null) {
            if (Renderer != null) {
                // Level 1 selects index 0. Lower levels clamp to the first frame and higher levels
                // to the last, so level 7 with five frames shows the fifth frame.
                Renderer.sprite = frames[Mathf.Clamp(level - 1, 0, frames.Length - 1)];
            }
            
            if (UIRenderer != null) {
                UIRenderer.sprite2D = frames[Mathf.Clamp(level - 1, 0, frames.Length - 1)];
            }
        }
    }
}
