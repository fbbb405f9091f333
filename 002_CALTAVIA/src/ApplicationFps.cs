/*
 * Sets the application-wide frame-rate cap from TargetFps once, at Start.
 */
using UnityEngine;

public class ApplicationFps : MonoBehaviour
{
    public int TargetFps;

    private void Start()
    {
        Application.targetFrameRate = TargetFps;
    }
}
