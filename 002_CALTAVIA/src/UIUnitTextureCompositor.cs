/*
 * Points the unit texture at the unit's key and the background texture at BG_ plus the category
 * name, so a category Infantry gives BG_Infantry. It applies the locked material only when asked
 * and when one is assigned.
 */
using UnityEngine;

public class UIUnitTextureCompositor : MonoBehaviour {

    public Material MaterialLocked;
    public UILazyTextureLoader TextureUnit;
    public UILazyTextureLoader TextureBackground;

    public void SetUnit(UnitDefinition def, bool locked = false)
    {
        TextureUnit.TextureName = def.Key;
        TextureBackground.TextureName = "BG_" + def.Category.ToString();
        if (locked && MaterialLocked != null)
        {
            TextureUnit.GetComponent<UITexture>().material = MaterialLocked;
        }
    }
}
