/*
 * Applies one start color to every particle system on this object and its children.
 */
using UnityEngine;

public class SetParticleColor : MonoBehaviour
{
    public void SetColor(Color color)
    {
        foreach (ParticleSystem system in base.GetComponentsInChildren<ParticleSystem>())
        {
            system.startColor = color;
        }
    }
}
