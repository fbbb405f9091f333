/*
 * Fills the endgame overview panel for the preselected goal: the owner-active label, the level
 * with a points bar, a summed modifier list and the level buttons. The panel refreshes each time
 * it is enabled and each time GameApi raises its endgame-info event. The handler is subscribed in
 * Start and removed in OnDestroy. ShowInfo separately lists one level's modifiers from the goal
 * definition in a detail view.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIEndgameOverview : MonoBehaviour
{
    public UITable ModifierTable;
    public GameObject ModifierPrefab;
    public Transform LevelGrid;

    /// <summary>
    /// Replaced on each refresh from the preselected goal id; UpdateLevel and UpdateModifiers both
    /// read it.
    /// </summary>
    public CALTAVIA.Network.Objects.EndgameGoalInfo GoalInfo;
    public UILabel LabelLevel;
    public UISprite LevelProgress;
    public UILabel LevelProgressLabel;

    public GameObject DetailRowPrefab;
    public UITable DetailTable;
    public UIView DetailView;

    public UILabel LabelActiveState;
    public Color ColorActive;
    public Color ColorInactive;

    void Start()
    {
        GameApi.Instance.OnEndgameInfo += GameApi_Instance_OnEndgameInfo;
    }

    void GameApi_Instance_OnEndgameInfo(CALTAVIA.Network.Objects.EndgameGoalInfo[] data)
    {
        // The event data is ignored; the handler reruns the enable-time refresh, which fetches the
        // info from GameApi again.
        OnEnable();
    }

    void OnDestroy()
    {
        GameApi.Instance.OnEndgameInfo -= GameApi_Instance_OnEndgameInfo;
    }

    void OnEnable()
    {
        // Outside an alliance nothing is refreshed, so the panel keeps its earlier content.
        if (GameApi.Instance.IsInAlliance)
        {
            DisableLogging.Logger.Log("Using endgame goal id: " + GameApi.Instance.PreselectedGoalId);
            GoalInfo = GameApi.Instance.GetEndgameGoalInfo(GameApi.Instance.PreselectedGoalId);
            UpdateModifiers();

            UpdateLevel();

            // The buttons under LevelGrid are refreshed only after GoalInfo has been replaced.
            foreach (UITownHallLevelButton button in LevelGrid.GetComponentsInChildren<UITownHallLevelButton>())
            {
                button.Refresh();
            }
        }
    }

    void UpdateLevel()
    {
        LabelLevel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_level", GoalInfo.Level);
        LevelProgressLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_capture_count", GoalInfo.Points, GoalInfo.LevelPoints);
        // The float casts avoid integer division: 3 of 4 points fills 0.75 instead of 0.
        LevelProgress.fillAmount = ((float)GoalInfo.Points) / (float)GoalInfo.LevelPoints;
        if (GoalInfo.IsOwner)
        {
            LabelActiveState.color = ColorActive;
            LabelActiveState.text = GarnetecLocalization.GetFormattedValue("ui.endgame_mods_active");
        }
        else
        {
            LabelActiveState.color = ColorInactive;
            LabelActiveState.text = GarnetecLocalization.GetFormattedValue("ui.endgame_mods_inactive");
        }
    }

    void UpdateModifiers()
    {
        ModifierTable.ClearContent();

        // Entries with the same key merge into one row by summing. For example, two entries of one
        // type with 5 and 10 become a single row of 15.
        var mods = new Dictionary<ModifierType, ModifierEntry>();
        foreach (ModifierEntry entry in GoalInfo.Modifiers)
        {
            if (mods.ContainsKey(entry.Key))
            {
                mods[entry.Key].Value += entry.Value;
            }
            else
            {
                // A new entry is stored instead of the original, so the += above changes only this
                // copy and not GoalInfo's modifiers.
                mods[entry.Key] = new ModifierEntry() { Key = entry.Key, Value = entry.Value };
            }
        }
        foreach (var mod in mods)
        {
            var entry = ModifierTable.AddChildPrefab<UIModifierWidget>(ModifierPrefab);
            entry.ActiveModifier = mod.Value;
        }

        if (GoalInfo.IsOwner)
        {
            // The parent panel is drawn fully for the owner and faded to 0.3 otherwise, so the
            // modifiers still show but look inactive.
            ModifierTable.transform.parent.GetComponent<UIPanel>().alpha = 1.0f;
        }
        else
        {
            ModifierTable.transform.parent.GetComponent<UIPanel>().alpha = 0.3f;
        }
    }

    public void ShowInfo(int level)
    {
        DetailTable.ClearContent();
        // The levels always come from the definition "goal_1", whatever goal id is preselected.
        var def = GameMetaData.Endgame.GetGoal("goal_1").GetLevel(level);
        foreach (var mod in def.Modifiers)
        {
            var entry = DetailTable.AddChildPrefab<UIModifierWidget>(DetailRowPrefab);
            entry.ActiveModifier = mod;
        }
        DetailView.Show(false);
    }
}
