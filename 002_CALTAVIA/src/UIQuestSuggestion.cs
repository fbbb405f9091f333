using UnityEngine;
using CALTAVIA.Network.Objects;

/// <summary>
/// Behaviour that handles the display of a quest suggestion.
/// </summary>
public class UIQuestSuggestion : MonoBehaviour
{
    UILabel Label;

    /// <summary>
    /// Tween components that will be played when a new suggestion is set.
    /// </summary>
    public TweenColor Tween;

    private void Start()
    {
        // The label must be fetched before UpdateText, which writes to it.
        Label = GetComponent<UILabel>();
        UpdateText();

        GameApi.Instance.OnAchievementSuggestionChanged += OnAchievementSuggestionChanged;
    }

    private void OnDestroy()
    {
        GameApi.Instance.OnAchievementSuggestionChanged -= OnAchievementSuggestionChanged;
    }

    private void OnAchievementSuggestionChanged(PlayerAchievement suggestion)
    {
        // Text is read back from GameApi rather than from the passed suggestion, so both paths
        // show the same value.
        UpdateText();
        Tween.ResetToBeginning();
        Tween.Play();
    }

    /// <summary>
    /// Updates the label text component with the current suggestion display text.
    /// </summary>
    void UpdateText()
    {
        // A null suggestion shows a fixed fallback text instead of clearing the label.
        if (GameApi.Instance.Achievements.Suggestion != null)
        {
            Label.text = GameApi.Instance.Achievements.Suggestion.DisplayText;
        }
        else
        {
            Label.text = "No suggestion.";
        }
    }
}
