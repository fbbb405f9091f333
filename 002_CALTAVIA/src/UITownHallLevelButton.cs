using UnityEngine;

/// <summary>
/// One level of the endgame goal in the overview's level grid; marks whether the alliance has
/// reached it and shows the level's modifiers when tapped.
/// </summary>
public class UITownHallLevelButton : MonoBehaviour
{
    public int Level;
    public UILabel LevelLabel;
    public UISprite BackgroundSprite;
    public Color ColorReached;
    public Color ColorLocked;

    public void Refresh()
    {
        var info = GameApi.Instance.GetEndgameGoalInfo(GameApi.Instance.PreselectedGoalId);
        LevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.info_level", Level);
        BackgroundSprite.color = info != null && info.Level >= Level ? ColorReached : ColorLocked;
    }

    void OnClick()
    {
        GetComponentInParent<UIEndgameOverview>().ShowInfo(Level);
    }
}
