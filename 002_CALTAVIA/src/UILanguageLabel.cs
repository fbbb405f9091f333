using UnityEngine;

using I2.Loc;

public class UILanguageLabel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Shows the name of the current I2 language as it stands when the view starts.
		GetComponent<UILabel>().text = LocalizationManager.CurrentLanguage;
	}
}
