/*
 * Checks GameApi power every frame and reformats the label only on change. Starting from -1 makes
 * the first Update write unless the power is -1.
 */
using UnityEngine;

public class UIPlayerPowerLabel : MonoBehaviour {

	private UILabel Label;
	private long Power;
	
	void Start () {
		Power = -1;
		Label = GetComponent<UILabel>();
	}
	
	void Update() {
		if (Power != GameApi.Instance.Power) {
			Power = GameApi.Instance.Power;
			Label.text = NumberFormatter.Currency(Power);
		}
	}
}
