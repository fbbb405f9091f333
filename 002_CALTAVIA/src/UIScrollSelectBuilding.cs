/*
 * Shows the title and description of the building centered in a scroll selection, and builds it on
 * request. Each new selection replays the show tween from its start.
 */
using UnityEngine;

public class UIScrollSelectBuilding : MonoBehaviour
{
    public UIScrollSelection ScrollSelection;
    public UITweenGroup TweenShow;

    public UILabel LabelTitle;
    public UILabel LabelDescription;

    public UIBuildingListEntry CurrentSelectedEntry;

    void Start()
    {
        ScrollSelection.OnNewItemSelected += ScrollSelection_OnNewItemSelected;
    }

    void OnDestroy()
    {
        ScrollSelection.OnNewItemSelected -= ScrollSelection_OnNewItemSelected;
    }

    void ScrollSelection_OnNewItemSelected(GameObject obj)
    {
        // Assumes the centered object carries a UIBuildingListEntry.
        CurrentSelectedEntry = obj.GetComponent<UIBuildingListEntry>();

        LabelTitle.text = CurrentSelectedEntry.CurrentBuilding.DisplayName;
        LabelDescription.text = CurrentSelectedEntry.CurrentBuilding.Description;

        TweenShow.Reset();
        TweenShow.Play();
    }

    /// <summary>
    /// Does nothing until an entry has been centered at least once.
    /// </summary>
    public void BuildSelected()
    {
        if (this.CurrentSelectedEntry != null)
            this.CurrentSelectedEntry.ClickBuildButton();
    }
}
