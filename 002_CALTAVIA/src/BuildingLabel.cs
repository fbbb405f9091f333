using UnityEngine;

/// <summary>
/// Name label of a player city on the world map. The label is taken from UIBuildingLabelPool while
/// this object is enabled, follows it, and is highlighted while its object is selected.
/// </summary>
public class BuildingLabel : MonoBehaviour
{
    public Vector3 LabelOffset;
    /// <summary>
    /// Set to have the name written again on the next Update.
    /// </summary>
    public bool ForceRefresh;
    public bool NameSet;

    public GameObject AttachedLabel { get; private set; }

    void OnEnable()
    {
        ForceRefresh = true;
        UIWorldMapHandler.OnSelectionChanged += OnSelectionChanged;
    }

    void OnDisable()
    {
        UIWorldMapHandler.OnSelectionChanged -= OnSelectionChanged;
        Hide();
        NameSet = false;
    }

    public virtual void Update()
    {
        if (ForceRefresh || AttachedLabel == null)
        {
            Show();
            var label = AttachedLabel.GetComponent<UIBuildingLabel>();
            label.SetName(GetComponent<ClickableWorldBuilding>());
            label.Unselect();
            NameSet = true;
            ForceRefresh = false;
        }
    }

    public void Show()
    {
        if (AttachedLabel == null)
        {
            AttachedLabel = UIBuildingLabelPool.Instance.SetupLabel();

            UIFollowTarget followTarget = AttachedLabel.GetComponent<UIFollowTarget>();
            followTarget.target = transform;
            followTarget.enabled = true;
            followTarget.DynamicOffset = LabelOffset;
        }
    }

    public void Hide()
    {
        if (AttachedLabel != null)
        {
            if (UIBuildingLabelPool.Instance != null)
            {
                UIBuildingLabelPool.Instance.DespawnLabel(AttachedLabel);
            }
            AttachedLabel = null;
        }
    }

    private void OnSelectionChanged(ITileInfoProvider newSelection, ITileInfoProvider oldSelection)
    {
        if (AttachedLabel == null)
        {
            return;
        }

        var label = AttachedLabel.GetComponent<UIBuildingLabel>();
        if (IsOnThisObject(newSelection))
        {
            label.Select();
        }
        else if (IsOnThisObject(oldSelection))
        {
            label.Unselect();
        }
    }

    private bool IsOnThisObject(ITileInfoProvider info)
    {
        Component component = info as Component;
        return component != null && component.gameObject == gameObject;
    }
}
