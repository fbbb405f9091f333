/*
 * On start, activates TargetObject after a random delay in one start out of five, and plays its
 * Animation if it has one.
 */
using UnityEngine;
using System;

public class RandomizeChildActivation : MonoBehaviour
{
    public GameObject TargetObject;
    public float MaxDelay;

    // Use this for initialization
    void Start()
    {
        // The integer range excludes 6, so this holds for one value in five.
        if (UnityEngine.Random.Range(1, 6) == 3)
        {
            Invoke("TriggerDelayed", UnityEngine.Random.Range(0f, MaxDelay));
        }
    }

    void TriggerDelayed()
    {
        TargetObject.SetActive(true);

        if (TargetObject.GetComponent<Animation>() != null)
            TargetObject.GetComponent<Animation>().Play();
    }
}
