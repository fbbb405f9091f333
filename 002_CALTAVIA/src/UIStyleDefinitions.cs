/*
 * Named NGUI widget styles, stored in a ScriptableObject asset and pushed onto scene widgets. Each
 * widget records its style name in mFFStyle. ApplyAllChangesToCurrentScene takes each label style
 * with a non-empty name and finds every UILabel under the object named UI Root, inactive ones
 * included. It reapplies the style to each label whose mFFStyle matches that name.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class UIStyleBase<T>
    where T : UIWidget
{
    public string Name;
    /// <summary>
    /// Stamps the style name on the widget, which later matching relies on; the overrides call this
    /// first.
    /// </summary>
    public virtual void ApplyStyle(T component)
    {
        component.mFFStyle = Name;
    }
}

[System.Serializable]
public class UILabelStyle : UIStyleBase<UILabel>
{
    public Color FontColor;
    public Vector2 Shadow;
    public Color ShadowColor;
    public Font Font;
    public int FontSize;
    
    public override void ApplyStyle(UILabel component)
    {
        base.ApplyStyle(component);

        // A FontSize of 0 or less leaves the label's current size unchanged.
        if (FontSize > 0)
        {
            component.fontSize = FontSize;
        }

        component.trueTypeFont = Font;
        component.color = FontColor;
        component.applyGradient = false;
        component.keepCrispWhenShrunk = UILabel.Crispness.Always;
        // A zero shadow offset turns the effect off and also resets its color and distance, so a
        // style switched from shadowed to plain leaves nothing behind.
        if (Shadow != Vector2.zero)
        {
            component.effectStyle = UILabel.Effect.Shadow;
            component.effectColor = ShadowColor;
            component.effectDistance = Shadow;
        }
        else
        {
            component.effectStyle = UILabel.Effect.None;
            component.effectColor = Color.clear;
            component.effectDistance = Vector2.zero;

        }
        
        // Marks the widget dirty so the change is registered.
        NGUITools.SetDirty(component);
    }
}
[System.Serializable]
public class UISpriteStyle : UIStyleBase<UISprite>
{
    public UIAtlas Atlas;
    public string SpriteName;
    public Color TintColor;
    public UIBasicSprite.AdvancedType LeftType = UIBasicSprite.AdvancedType.Invisible;
    public UIBasicSprite.AdvancedType TopType = UIBasicSprite.AdvancedType.Invisible;
    public UIBasicSprite.AdvancedType RightType = UIBasicSprite.AdvancedType.Invisible;
    public UIBasicSprite.AdvancedType BottomType = UIBasicSprite.AdvancedType.Invisible;

    public override void ApplyStyle(UISprite component)
    {
        base.ApplyStyle(component);
        // Always forces sliced mode. The four edge types default to Invisible.
        component.type = UIBasicSprite.Type.Sliced;
        component.atlas = Atlas;
        component.spriteName = SpriteName;
        component.leftType = LeftType;
        component.topType = TopType;
        component.rightType = RightType;
        component.bottomType = BottomType;

        NGUITools.SetDirty(component);
    }
}

[CreateAssetMenu]
public class UIStyleDefinitions : ScriptableObject
{
    public UILabelStyle[] LabelStyles;

    [ContextMenu("Apply Changes")]
    public void ApplyAllChangesToCurrentScene()
    {
        foreach (var labelStyle in LabelStyles)
        {
            if (!string.IsNullOrEmpty(labelStyle.Name))
            {
                ApplyStyleToAllObjectsOfType<UILabel>(labelStyle);
            }
        }
    }

    public void ApplyStyleToAllObjectsOfType<T>(UIStyleBase<T> style)
        where T : UIWidget
    {
        // Requires an active GameObject named UI Root, because GameObject.Find skips inactive
        // objects.
        var all = GameObject.Find("UI Root").GetComponentsInChildren<T>(true);

        foreach (var widg in all)
        {
            if (!string.IsNullOrEmpty(style.Name) && style.Name == widg.mFFStyle)
            {
                style.ApplyStyle(widg);
            }
        }
    }
}
