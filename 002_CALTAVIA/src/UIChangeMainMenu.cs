using UnityEngine;

/// <summary>
/// Switches between base-view and world-map objects whenever UISwitchMapView reports a view switch.
/// Nothing is toggled until the first switch event arrives.
/// </summary>
public class UIChangeMainMenu : MonoBehaviour {
    public GameObject[] OnlyBaseView;
    public GameObject[] OnlyWorldView;

	void Start () {
        UISwitchMapView.OnViewSwitched += HandleOnViewSwitched;
	}

    void OnDestroy() {
        UISwitchMapView.OnViewSwitched -= HandleOnViewSwitched;
    }

    void HandleOnViewSwitched (bool worldMap, Camera activeCamera)
    {
        foreach(var o in OnlyBaseView) {
            o.SetActive(!worldMap);
        }
        foreach(var o in OnlyWorldView) {
            o.SetActive(worldMap);
        }

    }
}
