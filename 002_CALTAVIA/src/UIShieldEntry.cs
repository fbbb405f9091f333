/*
 * Shows the time left until ExpiresMs, refreshed every half second, and removes itself once the
 * time has run out.
 */
using UnityEngine;

public class UIShieldEntry : MonoBehaviour {

    public UILabel TimeLeftLabel;
    public long ExpiresMs;
    public bool Holiday = false;
    

    public int SecondsLeft {
            get {
                    // Integer division truncates toward zero, so 500 ms past expiry still gives 0
                    // and the entry stays until a full second has passed.
                    return (int)((ExpiresMs-GameApi.Instance.GetServerTime())/1000);
            }
    }

    void Start() {
            InvokeRepeating("OnTick", 0.5f, 0.5f);
    }
    void OnTick() {
            int secondsLeft = SecondsLeft;
            if (secondsLeft >= 0) {
                    TimeLeftLabel.text = NumberFormatter.Duration(secondsLeft, false, false);
            } else {
                NGUITools.Destroy(this);
            }
    }
}
