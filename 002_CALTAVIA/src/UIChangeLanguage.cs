using UnityEngine;

using Logger = DisableLogging.Logger;

/// <summary>
/// Sets LocalizationKey as the I2 Localization current language when the manager reports having it,
/// and logs an error otherwise. It then logs whichever language is current.
/// </summary>
public class UIChangeLanguage : MonoBehaviour {
    public string LocalizationKey;
	void Start () {
	
	}

    public void DoChange() {
        if(I2.Loc.LocalizationManager.HasLanguage(LocalizationKey, true, true, true)) {
            I2.Loc.LocalizationManager.CurrentLanguage = LocalizationKey;
        } else {
            Logger.LogError("Language not found: " + LocalizationKey);
        }
        Logger.Log("Changed language to: " + I2.Loc.LocalizationManager.CurrentLanguage);
    }
}
