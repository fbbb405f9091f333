/*
 * Copies one Value to every listed flag each frame. This overwrites whatever value each flag had
 * set for itself.
 */
using UnityEngine;

public class WorldFlagIndicatorGroup : MonoBehaviour 
{
    public WorldFlagIndicator[] Flags;

    [Range(0.0f, 1.0f)]
    public float Value;

    // Update is called once per frame
    void Update()
    {
        if(Flags != null)
        {
            foreach(WorldFlagIndicator flag in Flags)
            {
                flag.Value = Value;
            }
        }
    }
}
