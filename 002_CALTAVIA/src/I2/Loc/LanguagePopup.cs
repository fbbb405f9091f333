/*
 * Fills a UIPopupList with the languages from Source and selects the current one; a change in the
 * popup sets the current language.
 */
using UnityEngine;
namespace I2.Loc
{
	public class LanguagePopup : MonoBehaviour
	{
		public LanguageSource Source;

		void Start ()
		{
			var PopupList = GetComponent<UIPopupList>();
			PopupList.items = Source.GetLanguages(true);

			EventDelegate.Add(PopupList.onChange, OnValueChange);

			int currIndex = PopupList.items.IndexOf(LocalizationManager.CurrentLanguage);
			// If the current language is not in the list, the first item is selected.
			PopupList.value = PopupList.items[currIndex<0?0:currIndex];
		}
		public void OnValueChange()
		{
			LocalizationManager.CurrentLanguage = UIPopupList.current.value;
		}
	}
}
