/*
 * A counter badge that tweens in when the count becomes positive and out when it drops to zero or
 * below. Start finds the tween and the label on the first child, resets the tween and then calls
 * the overridable Init hook. SetCount ignores a count equal to the last one, so repeated calls
 * cost nothing.
 */
using UnityEngine;

public class UICounterNotification : MonoBehaviour
{
    private UITweenGroup Tween;

    private bool Shown;

    private UILabel Label;

    private int CountCache;

    public virtual void Init()
    {
    }

    private void Start()
    {
        Tween = GetComponent<UITweenGroup>();
        Shown = false;
        // int.MinValue can't match a real count, so the first SetCount always applies.
        CountCache = int.MinValue;
        Label = base.transform.GetChild(0).GetComponent<UILabel>();
        Tween.Reset();
        this.Init();
    }

    /// <summary>
    /// showString, when given, replaces the number in the label.
    /// </summary>
    public void SetCount(int count, string showString = "")
    {
        if (count == CountCache)
        {
            return;
        }
        CountCache = count;
        if (count > 0)
        {
            if (!Shown)
            {
                Shown = true;
                Tween.Play();
            }
            if (string.IsNullOrEmpty(showString))
            {
                Label.text = count.ToString();
            }
            else
            {
                Label.text = showString;
            }
        }
        else if (Shown)
        {
            Shown = false;
            // A tween that has reached its end plays back; one that has not is reset at once.
            if (Tween.EndState)
            {
                Tween.PlayReverse();
            }
            else
            {
                Tween.Reset();
            }
        }
    }
}
