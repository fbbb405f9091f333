/*
 * Copies slider values into the recruit view's Count, casting long values to int, and makes the
 * view recalculate.
 */
using UnityEngine;

[RequireComponent(typeof(UILabeledSlider))]
public class UIPassRecruitCountValue : MonoBehaviour {
	public UIRecruitSoldiers RecruitView;

	void ValueChanged( int newValue ) {
		RecruitView.Count = newValue;
		RecruitView.Recalculate();
	}
	
	void ValueChanged( long newValue ) {
		RecruitView.Count = (int)newValue;
		RecruitView.Recalculate();
	}
}
