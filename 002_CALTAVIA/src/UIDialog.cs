/*
 * Speech-bubble dialog with a sprite and a label, animated by two tween groups. Show plays the
 * sprite tween, then the bubble tween half a second later. UpdateText stores the new text and
 * reverses the bubble; when the bubble tweens finish, OnTweensFinished shows the stored text.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

/// <summary>
/// Reusable UIDialog with text and sprite
/// </summary>
public class UIDialog : MonoBehaviour
{
    public UISprite Sprite;
    public UILabel Label;

    public UITweenGroup TweenSprite;
    public UITweenGroup TweenSpeechbubble;

    private string NextText;

    void Start()
    {
        TweenSpeechbubble.OnTweensFinished += OnTweensFinished;
        TweenSprite.Reset();
        TweenSpeechbubble.Reset();
    }

    private void OnTweensFinished()
    {
        if (!string.IsNullOrEmpty(NextText))
        {
            Show(NextText);
            // Cleared after Show so that the next finish event, such as the one from Show's own
            // forward tween, does not show the text again.
            NextText = string.Empty;
        }
    }

    public void Show(string text)
    {
        if (Label != null)
        {
            Label.text = text;
        }
        TweenSprite.PlayForward();
        Invoke("PlayDelayedSpeechbubble", 0.5f);
    }

    void PlayDelayedSpeechbubble()
    {
        TweenSpeechbubble.PlayForward();
    }

    public void Hide()
    {
        TweenSprite.PlayReverse();
        TweenSpeechbubble.PlayReverse();
    }

    public void UpdateText(string text)
    {
        NextText = text;
        TweenSpeechbubble.PlayReverse();
    }
}
