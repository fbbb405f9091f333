/*
 * On an OnClick message, switches to Language if the localization has it.
 */
using UnityEngine;

namespace I2.Loc
{
	public class dfSetLanguage : MonoBehaviour
	{
		public string Language;

		void OnClick ()
		{
			if (LocalizationManager.HasLanguage (Language, true, true, true))
				LocalizationManager.CurrentLanguage = Language;
		}
	}
}
