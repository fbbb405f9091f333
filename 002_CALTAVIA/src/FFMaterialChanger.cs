using UnityEngine;

/// <summary>
/// Swaps the material of a map sprite, so intruders are drawn with their own look.
/// </summary>
public class FFMaterialChanger : MonoBehaviour
{
    public SpriteRenderer Renderer;
    public Material DefaultMaterial;
    public Material IntruderMaterial;

    void Awake()
    {
        if (Renderer == null)
        {
            Renderer = GetComponent<SpriteRenderer>();
        }
    }

    public void SetDefaultMaterial()
    {
        Renderer.material = DefaultMaterial;
    }

    public void SetIntruderMaterial()
    {
        Renderer.material = IntruderMaterial;
    }
}
