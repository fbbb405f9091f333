/*
 * Shows a level sign sprite, 1-based, from a normal or a green sprite set, and exposes the
 * renderer's colour.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SignsRenderer : MonoBehaviour 
{
    public Sprite[] LevelSigns;
    public Sprite[] LevelSignsGreen;

    private int CurrentDisplayLevel;
    private SpriteRenderer LevelSign;

    private bool UseGreenSprite;

    public Color Color
    {
        get
        {
            // White until SetLevel has fetched the renderer.
            return LevelSign == null ? Color.white : LevelSign.color;
        }
        set
        {
            if (LevelSign != null)
                LevelSign.color = value;
        }
    }

    public void UseGreenSprites(bool useGreenSprites)
    {
        UseGreenSprite = useGreenSprites;
        // Reapplies the stored level so that the switch takes effect at once.
        SetLevel(CurrentDisplayLevel);
    }

    public virtual void SetLevel(int level)
    {
        // The renderer is fetched lazily here; RequireComponent ensures one exists.
        if (LevelSign == null)
            LevelSign = GetComponent<SpriteRenderer>();

        CurrentDisplayLevel = level;

        if (LevelSign != null)
        {
            Sprite[] spriteArray;

            if (UseGreenSprite)
                spriteArray = LevelSignsGreen;
            else
                spriteArray = LevelSigns;

            // Level n uses index n-1, e.g. level 3 uses index 2. Level 0 or a level beyond the
            // array clears the sprite.
            if (CurrentDisplayLevel != 0 && spriteArray.Length > CurrentDisplayLevel - 1)
            {
                LevelSign.sprite = spriteArray[CurrentDisplayLevel - 1];
            }
            else
            {
                LevelSign.sprite = null;
            }
        }
    }
}
