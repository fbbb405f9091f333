/*
 * Opens the privacy policy address stored under the localization key "privacy.url".
 */
using UnityEngine;

public class UIPrivacyPolicyLink : MonoBehaviour
{
	public void OnClickLink()
    {
        Debug.Log("Show privacy policy");

        Application.OpenURL(GarnetecLocalization.GetFormattedValue("privacy.url"));
    }
}
