using UnityEngine;

/// <summary>
/// The particles of tweens don't seem to call Play on the particle gameobjects.
/// This is a work around to that.
/// </summary>
public class UITweenParticles : MonoBehaviour
{
    public ParticleSystem[] Particles;

    private UITweenGroup TweenGroup;

	/// <summary>
	/// Assumes a UITweenGroup on the same object; without one this throws.
	/// </summary>
	void Start () {
        TweenGroup = GetComponent<UITweenGroup>();
        TweenGroup.OnTweensStarted += TweenGroup_OnTweensStarted;
	}

    private void OnDestroy()
    {
        TweenGroup.OnTweensStarted -= TweenGroup_OnTweensStarted;
    }

    void TweenGroup_OnTweensStarted()
    {
        foreach (var part in Particles)
        {
            // Passing true also starts child particle systems.
            part.Play(true);
        }
    }
}
