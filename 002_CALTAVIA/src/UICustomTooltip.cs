using UnityEngine;
using DisableLogging;

/// <summary>
/// This class handles the custom tooltips that appear when hovering over targetable objects
/// (Resource / Slots etc.)
/// </summary>
public class UICustomTooltip : MonoBehaviour
{
    //Singleton
    public static UICustomTooltip Instance;
    public UITweenGroup Tween;
    public UILabel LabelText;
    public UISprite SpriteIcon;
    public Transform TargetTransform { get; private set; }
    private bool IsVisible;

    /// <summary>
    /// The last instance to wake becomes the shared Instance.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Tween.Reset();
        IsVisible = false;
    }

    /// <summary>
    /// Shows the tooltip for an object (uiTransformTarget) with sprite, text and optional localization
    /// </summary>
    public void Show(string text, Transform uiTransformTarget, string iconSpriteName = "transparent", bool localize = true)
    {
        // Plays the show tween only if it is not already at its end, so repeated Show calls don't
        // restart it.
        if (!Tween.EndState)
        {
            Tween.PlayForward();
        }
        TargetTransform = uiTransformTarget;

        if (localize)
        {
            LabelText.text = GarnetecLocalization.GetFormattedValue(text);
        }
        else
        {
            LabelText.text = text;
        }
        SpriteIcon.spriteName = iconSpriteName;
        // Snaps to the target only on first show; while visible it glides toward new targets in
        // Update.
        if (!IsVisible)
        {
            transform.position = uiTransformTarget.position;
        }
        IsVisible = true;
    }

    void Update()
    {
        if (IsVisible && TargetTransform != null)
        {
            // A factor of 8 per second: at 60 fps each frame closes about 13% of the gap.
            transform.position = Vector3.Lerp(transform.position, TargetTransform.position, 8f*Time.deltaTime);
        }

        // Any left click hides the tooltip, including one on the target itself.
        if (IsVisible && (Input.GetMouseButtonDown(0)))
        {
            Hide();
        }
    }

    public void Hide()
    {
        IsVisible = false;
        Tween.PlayReverse();
    }
}
