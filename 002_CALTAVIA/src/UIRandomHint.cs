/*
 * Picks a random hint at Start. Random.Range excludes its upper bound, so ids run from 1 to
 * MaxHintId, and the hint is wrapped in "hint.text".
 */
using System;
using UnityEngine;

public class UIRandomHint : MonoBehaviour
{
    public int MaxHintId;

    [ContextMenu("Refresh")]
    private void Start() => this.GetComponent<UILabel>().text = GarnetecLocalization.GetFormattedValue("hint.text", (object)GarnetecLocalization.GetFormattedValue("hint." + UnityEngine.Random.Range(1, this.MaxHintId + 1).ToString()));
}
