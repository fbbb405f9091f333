/*
 * Drives one casino wheel field's highlight. The static ActiveField ensures only one field plays
 * its particles and tween at a time, and the stake methods recolour the first child's particles
 * and the tween's start colour.
 */
using UnityEngine;

public class UICasinoWinField : MonoBehaviour
{

    public static UICasinoWinField ActiveField;

    public ParticleSystem Particles;
    public UITweener Tween;

    public Color HighStakesColor;
    public Color NormalStakesColor;

    public AudioClip Sound;

    public void SetHighstakesVisual() {
        transform.GetChild(0).GetComponent<SetParticleColor>().SetColor(HighStakesColor);
        
        // Tween must be a TweenColor, otherwise this cast throws InvalidCastException.
        var colorTween = (TweenColor)Tween;
        colorTween.from = HighStakesColor;
    }

	public void SetNormalStakesVisual() {
		transform.GetChild(0).GetComponent<SetParticleColor>().SetColor(NormalStakesColor);

		var colorTween = (TweenColor)Tween;
		colorTween.from = NormalStakesColor;
	}

	public void ActivateField ()
	{
		if (ActiveField != null) {
			ActiveField.DeactivateField ();
		}

		ActiveField = this;

		Particles.Play ();
		Tween.ResetToBeginning ();
		Tween.PlayForward ();
	}

	public void DeactivateField ()
	{
		// ActiveField is cleared only if it still points at this field.
		if (ActiveField == this) {
			ActiveField = null;
		}

		Particles.Stop ();
		Tween.PlayForward ();
	}
}
