/*
 * Toggles the application's target frame rate between 60 and 30 on each call, tracking the mode in
 * LowFps and showing the new rate on a child UILabel.
 */
using UnityEngine;

public class SetApplicationFps : MonoBehaviour
{
    private bool LowFps;

    public void ToggleFps()
    {
        if (this.LowFps)
        {
            this.LowFps = false;
            Application.targetFrameRate = 60;
            base.GetComponentInChildren<UILabel>().text = "60";
        }
        else
        {
            this.LowFps = true;
            Application.targetFrameRate = 30;
            base.GetComponentInChildren<UILabel>().text = "30";
        }
    }
}
