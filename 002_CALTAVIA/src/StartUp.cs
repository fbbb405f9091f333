using UnityEngine;

public class StartUp : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Registers the key with the AppsFlyer SDK once, when this object starts.
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY_HERE");
        FFAssetBundleManager.Instance.InitializeBundles();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
