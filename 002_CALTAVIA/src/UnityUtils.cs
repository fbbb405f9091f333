/*
 * Sets the active state of several objects in one call and skips null entries; the Component
 * overload switches each component's whole GameObject.
 */
using UnityEngine;

public static class UnityUtils
{
    public static void SetActive(bool active, params Component[] targets)
    {
        foreach (var target in targets)
        {
            if (target != null)
                target.gameObject.SetActive(active);
        }
    }

    public static void SetActive(bool active, params GameObject[] targets)
    {
        foreach (var target in targets)
        {
            if (target != null)
                target.SetActive(active);
        }
    }
}
