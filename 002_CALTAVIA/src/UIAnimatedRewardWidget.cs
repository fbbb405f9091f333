using UnityEngine;

/// <summary>
/// A reward shown by UIRewardsReceivedAnimation: hidden until its turn, then shown with its tweens
/// played from the start.
/// </summary>
public class UIAnimatedRewardWidget : MonoBehaviour
{
    public UITweener[] Tweens;

    public void InitializeRewardDisplay()
    {
        gameObject.SetActive(true);
        foreach (UITweener tween in Tweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();
        }
    }
}
