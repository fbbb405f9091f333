// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UIBasicSprite, UISprite, UI2DSprite,
// UITexture, UIAtlas) and containers (UIPanel, UIRoot): headless, each holds its values as plain
// state (text, color, alpha, size, depth, sprite); nothing is drawn and anchors are not solved.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }

    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

    public void UpdateAnchors() { }

    public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    public string mFFStyle;
    public float aspectRatio = 1f;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

    protected Color mColor = Color.white;
    protected int mWidth = 100;
    protected int mHeight = 100;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = value;
            if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = value;
            if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
        }
    }

    public int depth { get; set; }

    public Pivot pivot { get; set; } = Pivot.Center;

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }

    public void SetDirty() { }

    public void ResizeCollider() { }

    public void MarkAsChanged() { }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public enum AdvancedType { Invisible, Sliced, Tiled }

    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;

    private float mFillAmount = 1f;

    public Type type { get; set; }

    public Flip flip { get; set; }

    public bool invert { get; set; }

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas { get; set; }

    public string spriteName { get; set; }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }

    public Material material { get; set; }

    public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }

    public enum Crispness { Never, OnDesktop, Always }

    public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

    private string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public NGUIText.Alignment alignment { get; set; }

    public Effect effectStyle { get; set; }

    public Color effectColor { get; set; } = Color.black;

    public Vector2 effectDistance { get; set; } = Vector2.one;

    public bool applyGradient { get; set; }

    public int fontSize { get; set; } = 16;

    public Font trueTypeFont { get; set; }

    public void ProcessText() { }

    /// <summary>
    /// worldPos is ignored, and the result is the first [url=...] in the text, or null if there is
    /// none. NGUI returns the link under that position.
    /// </summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        var match = Regex.Match(mText, @"\[url=([^\]]*)\]");
        return match.Success ? match.Groups[1].Value : null;
    }
}

public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    public Vector4 baseClipRegion;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

    public int depth { get; set; }

    public float width { get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; } }

    public void SetDirty() { }

    public void Refresh() { }

    /// <summary>
    /// Clipping is not checked here, whereas NGUI also tests the widget's corners against the
    /// panel's clip region.
    /// </summary>
    public bool IsVisible(UIWidget w)
    {
        return w != null && w.enabled && w.gameObject.activeInHierarchy && w.alpha > 0f && mAlpha > 0f;
    }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    protected virtual void OnEnable() { list.Add(this); }

    protected virtual void OnDisable() { list.Remove(this); }
}
