/*
 * Two emoji string constants, and a component whose Emoji setter copies the value to a UILabel on
 * the same object when one is present.
 */
using UnityEngine;

public static class FFEmojiBase
{
    public const string EMOJI_WHITE_DOVE = "\U0001F54A";
    public const string EMOJI_CROSSED_SWORDS = "\u2694";
}

public class FFEmoji : MonoBehaviour
{
    private string emoji;

    public string Emoji
    {
        get { return emoji; }
        set
        {
            emoji = value;
            UILabel label = GetComponent<UILabel>();
            if (label != null)
                label.text = value;
        }
    }
}
