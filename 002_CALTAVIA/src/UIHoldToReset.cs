/*
 * Holding this button longer than TriggerTime seconds, without dragging or releasing, finds the
 * scene's GameAuthentication and calls its wipe.
 */
using UnityEngine;

/// <summary>
/// Clicking this button for a couple of seconds resets credentials
/// </summary>
public class UIHoldToReset : MonoBehaviour
{
    float TimePressed;
    bool CurrentlyPressed;

    public float TriggerTime;

    private void OnPress(bool pressed) {
        if (pressed) {
            CurrentlyPressed = true;
            Reset();
        }
    }

    private void Reset() {
        TimePressed = 0f;
    }

    private void OnDrag() {
        CurrentlyPressed = false;
        Reset();
    }

    private void OnClick() {
        CurrentlyPressed = false;
        Reset();
    }

    private void Update() {
        if (CurrentlyPressed) {
            TimePressed += Time.deltaTime;

            // With TriggerTime 3, this fires on the first frame at which the summed frame times
            // pass 3 seconds.
            if (TimePressed > TriggerTime) {
                UIEventTrigger.BlockReleaseEvent = true;
                // Clearing the pressed flag before the wipe makes the action fire once per press;
                // only a new press restarts the timer.
                CurrentlyPressed = false;
                ResetCredentials();
            }
        }
    }

    void ResetCredentials()
    {
        GameAuthentication authentication = FindObjectOfType<GameAuthentication>();
        authentication.DoWipe();
    }

    
}
