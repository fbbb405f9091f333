/*
 * Owns the skill detail window: ShowForSkill opens it, or replays its tween if it is already open,
 * then initializes its info for the given skill or for null.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIActiveSkillsView : MonoBehaviour
{
    public UIView SkillDetailWindow;

    /// <summary>
    /// Closes the detail window along with this view if it is open.
    /// </summary>
    private void OnViewHide()
    {
        if (SkillDetailWindow.IsActive)
        {
            SkillDetailWindow.Hide();
        }
    }

    public void ShowForSkill(ActiveSkill skill)
    {
        if (SkillDetailWindow.IsActive)
        {
            SkillDetailWindow.ReplayTween();
        }
        else
        {
            SkillDetailWindow.Show(false);
        }
        SkillDetailWindow.GetComponent<UIActivateSkillInfo>().Initialize(skill);
    }
}
