/*
 * Shows one resource's stock against its capacity as a text label and a fill bar. It draws once on
 * Start and again on every resource snapshot event until the object is destroyed.
 */
using CALTAVIA.Network.Messages;
using UnityEngine;

/// <summary>
/// Resource capacity bar.
/// </summary>
public class UIResourceCapacityBar : MonoBehaviour
{
    /// <summary>
    /// The type of resource to watch.
    /// </summary>
    public ResourceType WatchedResource;
    /// <summary>
    /// The label.
    /// </summary>
    public UILabel Label;
    /// <summary>
    /// The progress bar.
    /// </summary>
    public UISprite ProgressBar;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        UpdateWidget();
        GameApi.Instance.OnResourceSnapshot += OnResourceSnapshot;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        GameApi.Instance.OnResourceSnapshot -= OnResourceSnapshot;
    }

    void OnResourceSnapshot(GameApi.ResourceSnapshotData snapshot)
    {
        UpdateWidget();
    }

    private void UpdateWidget()
    {

        long resourceCount = GameApi.Instance.ResourceCountByType(WatchedResource);
        long resourceCapacity = 0;

        // Capacity comes from the capacity modifier that matches the watched type; any type
        // outside these five cases leaves it at 0.
        switch (WatchedResource)
        {
            case ResourceType.TYPE_1:
                // The modifier is truncated to int before it is widened to long.
                resourceCapacity = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.type1Capacity);
                break;

            case ResourceType.TYPE_2:
                resourceCapacity = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.type2Capacity);
                break;

            case ResourceType.TYPE_3:
                resourceCapacity = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.type3Capacity);
                break;

            case ResourceType.TYPE_4:
                resourceCapacity = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.type4Capacity);
                break;

            case ResourceType.TYPE_5:
                resourceCapacity = (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.type5Capacity);
                break;
        }

        Label.text = string.Format("{0} / {1}", NumberFormatter.Currency(resourceCount), NumberFormatter.Currency(resourceCapacity));

        // The division runs in double, so 750 of 1000 gives a fill of 0.75, and a stock above
        // capacity gives a value above 1.
        ProgressBar.fillAmount = (float)(resourceCount / (double)resourceCapacity);
    }

}
