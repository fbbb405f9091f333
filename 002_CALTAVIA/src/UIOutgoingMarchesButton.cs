/*
 * Badge showing how many troops are out, polled every second. A tween group shows or hides the
 * badge, and a pulse tween plays whenever the count changes.
 */
using System.Security;
using UnityEngine;

public class UIOutgoingMarchesButton : MonoBehaviour
{
    public UITweenGroup Tween;
    public UITweener TweenCount;
    public UILabel CountLabel;
    /// <summary>
    /// Starts at 0, so the first poll with marches out also plays the pulse.
    /// </summary>
    private int LastCount;

    // Use this for initialization
    private void Start()
    {
        LastCount = 0;
        InvokeRepeating("CountMarches", 1f, 1f);
        CountMarches();
    }

    private void CountMarches()
    {
        var count = GameApi.Instance.Troops.Count;

        CountLabel.text = count.ToString();

        if (count > 0)
        {
            ShowCount();
        }
        else
        {
            HideCount();
        }

        if (LastCount != count)
        {
            TweenCount.Play();
        }

        LastCount = count;
    }

    private void ShowCount()
    {
        // EndState tells whether the group is already shown, so each direction plays only on an
        // actual change.
        if (Tween.EndState == false)
        {
            Tween.PlayForward();
        }
    }

    private void HideCount()
    {
        if (Tween.EndState == true)
        {
            Tween.PlayReverse();
        }
    }
}
