/*
 * Builds a version string once in Start from the app version, a three-bit build flag number, the
 * API region and the auth storage name, and shows it in the sibling UILabel; a click appends a
 * suffix for three particular hero names.
 */
using UnityEngine;
using DisableLogging;

public class UIVersion : MonoBehaviour {
    string cached = string.Empty;

    void Start() {
        string s = "version " + Application.version;
        int flags = 0;

        if(ClientPlatform.AppStoreRelease) {
            flags |= 0x1;
        }
        if(!ClientPlatform.FF_isTestFlight()) {
            flags |= 0x2;
        }
        if(!ClientPlatform.FF_isTestFlightUrl()) {
            flags |= 0x4;
        }

        // For example, an App Store release that is neither TestFlight nor a TestFlight URL gives
        // 1|2|4 = 7.
        cached = s + "/" + flags;
        cached += " " + GameApi.Instance.Region + "(" + GameApi.Instance.RegionName + ")";
        cached += " " + GameAuthentication.UsedStorageName;
        GetComponent<UILabel>().text = cached;
    }

    public void OnClick() {
        if(GameApi.Instance.Hero.Name == "Morgan")
            GetComponent<UILabel>().text = cached + " MORGAN EDITION™";
        else if(GameApi.Instance.Hero.Name == "Riley")
            GetComponent<UILabel>().text = cached + " RILEY EDITION™";
        else if(GameApi.Instance.Hero.Name == "Casey")
            GetComponent<UILabel>().text = cached + " CASEY EDITION™";
    }
}
