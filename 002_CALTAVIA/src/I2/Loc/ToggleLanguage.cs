/*
 * Switches to the next available language every three seconds, starting three seconds after Start.
 */
using UnityEngine;

namespace I2.Loc
{
	public class ToggleLanguage : MonoBehaviour {

		void Start()
		{
			Invoke("test", 3);
		}



		void test()
		{
			var Langs = LocalizationManager.GetAllLanguages( true );

			int currIndex = Langs.IndexOf(LocalizationManager.CurrentLanguage);
			// Wraps around: with three languages, index 2 goes to 0; an unknown current language
			// restarts at 0.
			if( currIndex<0 ) currIndex=0; else currIndex = (currIndex+1)%Langs.Count;
			LocalizationManager.CurrentLanguage = Langs[currIndex];

			Invoke("test", 3);
		}
	}
}
