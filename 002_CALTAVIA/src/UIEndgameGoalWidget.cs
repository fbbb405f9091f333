/*
 * Shows the state of one endgame goal and refreshes it every frame. Start fixes the goal id once
 * from the preselected id, and the widget turns itself off when none is set. Each Update reads the
 * goal info again and writes the level text and a coloured state text. When a progress bar should
 * show, it also sets a fill amount, a state caption and a remaining time. The text and colour
 * depend on whether the player's alliance owns the goal, on the persistent-progress flag and on
 * the goal's state at server time. Nothing is written while the player has no alliance.
 */
using System;
using UnityEngine;

public class UIEndgameGoalWidget : MonoBehaviour
{
    public GameObject ProgressBarParent;
    public UILabel ProgressTimeLabel;
    public UILabel ProgressLabel;
    public UILabel FullStateLabel;
    public UILabel LevelLabel;
    public UISprite Progressbar;
    public Color SelfColor;
    public Color OtherColor;
    public Color LockedColor;

    /// <summary>
    /// When true, a goal owned by another alliance shows this alliance's stored progress as paused
    /// or as none, instead of the goal's own state.
    /// </summary>
    public Boolean ShowPersistentAllianceProgress = false;

    public Color DefaultColor { get { return Color.white; } }

    /// <summary>
    /// Read once in Start; -1 means no goal is preselected.
    /// </summary>
    int Id;

    // Use this for initialization
    void Start()
    {
        Id = GameApi.Instance.PreselectedGoalId;
        if (Id == -1)
        {
            // Start runs only once, so Id is not read again if something later turns this object
            // back on.
            this.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The owner checks below read Alliance.Id, so without an alliance the frame is skipped and
        // the labels keep their last text.
        if (GameApi.Instance.Alliance == null)
            return;

        var info = GameApi.Instance.GetEndgameGoalInfo(Id);
        var endgameGoal = info == null ? null : info.Goal;
        if (endgameGoal != null && info != null)
        {
            if (LevelLabel != null)
            {
                LevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.info_level", info.Level);
            }

            if (FullStateLabel != null)
            {
                if (endgameGoal.Owner == GameApi.Instance.Alliance.Id)
                {
                    FullStateLabel.color = SelfColor;
                    // The state enum's name is appended to the key, so each state needs its own
                    // "_self_" text, such as "ui.endgame_progress_state_self_OCCUPIED".
                    FullStateLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_state_self_" + endgameGoal.CurrentState(GameApi.Instance.GetServerTime()));
                }
                else
                {
                    // A stored progress above zero shows the paused text, and zero shows the
                    // no-progress text. Both cases use the locked colour and skip the state-based
                    // branches below.
                    if (ShowPersistentAllianceProgress && (info.Status.Progress > 0))
                    {
                        FullStateLabel.color = LockedColor;
                        FullStateLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_paused");
                    }
                    else if (ShowPersistentAllianceProgress)
                    {
                        FullStateLabel.color = LockedColor;
                        FullStateLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_noprogress");
                    }
                    else if (endgameGoal.CurrentState(GameApi.Instance.GetServerTime()) == CALTAVIA.Network.Objects.EndgameGoal.EndgameStateType.VACANT || endgameGoal.CurrentState(GameApi.Instance.GetServerTime()) == CALTAVIA.Network.Objects.EndgameGoal.EndgameStateType.LOCKED)
                    {
                        FullStateLabel.color = LockedColor;
                        FullStateLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_state_" + endgameGoal.CurrentState(GameApi.Instance.GetServerTime()), endgameGoal.OwnerName);
                    }
                    else
                    {
                        // A goal occupied by another alliance shows in white; any other remaining
                        // state uses OtherColor.
                        if (endgameGoal.CurrentState(GameApi.Instance.GetServerTime()) == CALTAVIA.Network.Objects.EndgameGoal.EndgameStateType.OCCUPIED)
                        {
                            FullStateLabel.color = DefaultColor;
                        }
                        else
                        {
                            FullStateLabel.color = OtherColor;
                        }
                        FullStateLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_state_" + endgameGoal.CurrentState(GameApi.Instance.GetServerTime()), endgameGoal.OwnerName);
                    }
                }
            }

            // The && binds tighter than ||, so the bar shows whenever the goal is not VACANT, or in
            // persistent mode when an occupation time exists.
            if (ShowPersistentAllianceProgress && info.OccupationMs > 0 || (endgameGoal.CurrentState(GameApi.Instance.GetServerTime()) != CALTAVIA.Network.Objects.EndgameGoal.EndgameStateType.VACANT))
            {
                if (ProgressBarParent != null)
                {
                    ProgressBarParent.SetActive(true);
                    if (ShowPersistentAllianceProgress)
                    {
                        if (endgameGoal.Owner == GameApi.Instance.Alliance.Id)
                        {
                            // Percent is scaled to the 0..1 fill range, so 45 becomes 0.45.
                            Progressbar.fillAmount = endgameGoal.ProgressPercent(GameApi.Instance.GetServerTime()) / 100.0f;
                            ProgressLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_" + endgameGoal.CurrentState(GameApi.Instance.GetServerTime()));
                            // The remaining milliseconds are turned into whole seconds for
                            // Duration; for example, 90500 ms shows as 90 s.
                            ProgressTimeLabel.text = NumberFormatter.Duration((int)(endgameGoal.TimeRemaining(GameApi.Instance.GetServerTime()) / 1000));
                        }
                        else
                        {
                            Progressbar.fillAmount = info.AllianceProgressPercent(GameApi.Instance.GetServerTime()) / 100.0f;
                            ProgressLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_self");
                            // A non-owner's remaining time is the occupation time minus its stored
                            // progress. For example, 3,600,000 − 1,200,000 ms gives 2400 s.
                            ProgressTimeLabel.text = NumberFormatter.Duration((int)((info.OccupationMs - info.Status.Progress) / 1000));
                        }
                    }
                    else
                    {
                        Progressbar.fillAmount = endgameGoal.ProgressPercent(GameApi.Instance.GetServerTime()) / 100.0f;
                        ProgressLabel.text = GarnetecLocalization.GetFormattedValue("ui.endgame_progress_" + endgameGoal.CurrentState(GameApi.Instance.GetServerTime()));
                        ProgressTimeLabel.text = NumberFormatter.Duration((int)(endgameGoal.TimeRemaining(GameApi.Instance.GetServerTime()) / 1000));
                    }
                }
            }
            else
            {
                if (ProgressBarParent != null)
                {
                    ProgressBarParent.SetActive(false);
                }
            }
        }
    }
}
