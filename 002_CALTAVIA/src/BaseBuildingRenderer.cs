/*
 * Shows a building's sprite for its level, toggles an under-construction object, and hides the
 * sprite while dispatched. Each setter ignores unchanged values and otherwise redraws everything
 * through UpdateRenderer, which Start also calls.
 */
using UnityEngine;

public class BaseBuildingRenderer : MonoBehaviour
{
    public SpriteRenderer Renderer;
    public Sprite[] Levels;
    public SignsRenderer LevelSign;
    public GameObject UnderConstructionObject;
    bool UnderConstruction = false;
    int Level = 0;
    bool Dispatched;

    void Start()
    {
        UpdateRenderer();
    }

    public void SetLevel(int level)
    {
        if (Level == level)
            return;

        Level = level;
        UpdateRenderer();
    }

    public void SetUnderConstruction(bool isUnderConstruction)
    {
        if (UnderConstruction == isUnderConstruction)
            return;

        UnderConstruction = isUnderConstruction;
        UpdateRenderer();
    }

    public void SetDispatched(bool isDispatched)
    {
        if (Dispatched == isDispatched)
            return;

        Dispatched = isDispatched;
        UpdateRenderer();
    }

    private Sprite GetSpriteForLevel(int level)
    {
        // Levels past the end of the array fall back to the first sprite, e.g. level 5 with three
        // sprites shows Levels[0].
        if (Levels.Length - 1 >= level)
            return Levels[level];
        return Levels[0];
    }

    private void UpdateRenderer()
    {
        if (UnderConstruction)
            UnderConstructionObject.SetActive(true);
        else
            UnderConstructionObject.SetActive(false);

        Renderer.sprite = GetSpriteForLevel(Level);
        // Dispatched hides only the sprite; the under-construction object and level sign still
        // update.
        Renderer.enabled = !Dispatched;

        if (LevelSign != null)
            LevelSign.SetLevel(Level);
    }

}
