/*
 * Reveals reward widgets one after another. Three seconds after Start, it collects every
 * UIAnimatedRewardWidget under ParentTransform, inactive ones included. It then calls
 * InitializeRewardDisplay on each in hierarchy order, waiting Interval seconds after each one.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRewardsReceivedAnimation : MonoBehaviour
{
    public Transform ParentTransform;

    public float Interval;

    private void Start()
    {
        // Invoke finds the method by its name string, so renaming PlayAnimation stops the
        // animation without a compile error.
        this.Invoke("PlayAnimation", 3f);
    }

    public void Initialize(string type, object[] args, RewardData[] rewards)
    {
        bool single = rewards.Length < 2;
    }

    public void PlayAnimation()
    {
        this.StartCoroutine(_PlayAnimation());
    }

    IEnumerator _PlayAnimation()
    {
        UIAnimatedRewardWidget[] children = ParentTransform.GetComponentsInChildren<UIAnimatedRewardWidget>(true);
        Debug.Log(children.Length + " children found.");
        foreach (var child in children)
        {
            child.InitializeRewardDisplay();
            // The wait follows every child including the last, so the coroutine ends Interval
            // seconds after the final reveal.
            yield return new WaitForSeconds(Interval);
        }
    }
}
