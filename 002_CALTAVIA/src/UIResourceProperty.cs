/*
 * Shows one resource amount in a label that counts toward each new value instead of jumping to it.
 * Snapshot events from GameApi, plus polling in Update for credits and coins, feed UpdateDisplay.
 * UpdateDisplay stores the target in CurrentSnapshotValue, pops a floating HUDText delta and
 * colors the label by rate. Update then moves CurrentValue one step per frame toward that target
 * and redraws the label, adding TargetValue after a slash when it is positive. FirstTick makes the
 * first value appear at once.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;

public class UIResourceProperty : MonoBehaviour {

    [SerializeField]
    public ResourceType Resource;
	public Color NegativeRateColor;

    private HUDText Hud;
    private UILabel Label;
    /// <summary>
    /// Latest amount reported by the source; CurrentValue is the displayed amount that moves toward
    /// it.
    /// </summary>
    private long CurrentSnapshotValue;
    private long CurrentValue;

    /// <summary>
    /// Stays true until the first value is shown, so that value is displayed directly and raises no
    /// HUD delta.
    /// </summary>
    private bool FirstTick;

	public long TargetValue; 

	void Start () {
        Hud = GetComponent<HUDText>();
        FirstTick = true;
        Label = GetComponent<UILabel>();
        GameApi.Instance.OnResourceSnapshot += OnResourceTick;

        // Draws the current snapshot at once instead of waiting for the next event.
        OnResourceTick(GameApi.Instance.ResourceSnapshot);
	}

    void OnResourceTick(GameApi.ResourceSnapshotData snapShot) {
        switch (Resource) {
            case ResourceType.TYPE_1:
                UpdateDisplay(snapShot.Type1.Value, snapShot.Type1.Rate);
                break;
            case ResourceType.TYPE_2:
                UpdateDisplay(snapShot.Type2.Value, 0);
                break;
            case ResourceType.TYPE_3:
                UpdateDisplay(snapShot.Type3.Value, 0);
                break;
            case ResourceType.TYPE_4:
                UpdateDisplay(snapShot.Type4.Value, 0);
                break;
            case ResourceType.TYPE_5:
                UpdateDisplay(snapShot.Type5.Value, 0);
                break;
            case ResourceType.COINS:
                UpdateDisplay(GameApi.Instance.Chips, 0);
                break;
        }
    }

    void Update() {
		if (Resource == ResourceType.CREDITS) {
			UpdateDisplay(GameApi.Instance.Credits, 0);
		} else if (Resource == ResourceType.COINS) {
			UpdateDisplay(GameApi.Instance.Chips, 0);
		}


        // The step size follows the remaining gap. For example, a gap of 250 closes as 100, 100,
        // four steps of 10 and ten steps of 1, which is 16 frames in all.
        if (FirstTick || CurrentValue != CurrentSnapshotValue) {
            if (FirstTick) {
                CurrentValue = CurrentSnapshotValue;
                FirstTick = false;
            } else if (CurrentValue < CurrentSnapshotValue) {

                if( (CurrentSnapshotValue-CurrentValue) > 100000 ) {
                    CurrentValue += 100000;
                }
                if( (CurrentSnapshotValue-CurrentValue) > 10000 ) {
                    CurrentValue += 10000;
                } else if( (CurrentSnapshotValue-CurrentValue) > 1000 ) {
                    CurrentValue += 1000;
                } else if( (CurrentSnapshotValue-CurrentValue) > 100 ) {
                    CurrentValue += 100;
                } else if( (CurrentSnapshotValue-CurrentValue) > 10 ) {
                    CurrentValue += 10;
                } else {
                    CurrentValue += 1;
                }


            } else if (CurrentValue > CurrentSnapshotValue) {

                if( (CurrentValue-CurrentSnapshotValue) > 100000 ) {
                    CurrentValue -= 100000;
                } else if ((CurrentValue-CurrentSnapshotValue) > 10000) {
                    CurrentValue -= 10000;
                } else if( (CurrentValue-CurrentSnapshotValue) > 1000 ) {
                    CurrentValue -= 1000;
                } else if( (CurrentValue-CurrentSnapshotValue) > 100 ) {
                    CurrentValue -= 100;
                } else if( (CurrentValue-CurrentSnapshotValue) > 10 ) {
                    CurrentValue -= 10;
                } else {
                    CurrentValue -= 1;
                }
   
            }



			// The label is rewritten only on frames where the displayed value is still moving or
			// is shown for the first time.
			if (TargetValue > 0) {
				Label.text=string.Format("{0} / {1}", NumberFormatter.Currency(CurrentValue), NumberFormatter.Currency(TargetValue));
			} else {
				Label.text=string.Format("{0}", NumberFormatter.Currency(CurrentValue));
			}
        }
    }

	void UpdateDisplay(long value, float rate=0) {
        if (Label == null) {
            Label = GetComponent<UILabel>();
        }
		if (FirstTick) {
			CurrentValue = value;
			CurrentSnapshotValue = value;

			if (TargetValue > 0) {
				Label.text=string.Format("{0} / {1}", NumberFormatter.Currency(CurrentValue), NumberFormatter.Currency(TargetValue));
			} else {
				Label.text=string.Format("{0}", NumberFormatter.Currency(CurrentValue));
			}

			FirstTick = false;
		}
		
        // The difference from the previous snapshot goes to the HUD before the new target is
        // stored, e.g. a change from 500 to 350 shows -150.
        if (CurrentSnapshotValue != value) {
            OnChanged(value - CurrentSnapshotValue);
            CurrentSnapshotValue = value;
        }

		// Only a negative rate changes the color. Only TYPE_1 passes a rate, so the other
		// resources stay white.
		if (rate < 0 ) {
			Label.color = NegativeRateColor;
		} else {
			Label.color = Color.white;
		}
    }

    void OnChanged(long difference) {
        if (Hud != null) {
            Color c = Color.green;
            // A negative difference is made positive and prefixed with a minus sign before
            // formatting; a positive one goes to Hud.Add as a number.
            if (difference < 0) {
                c = Color.red;
                Hud.Add("-"+NumberFormatter.Currency(difference*-1), c, 0f);
            } else {
                Hud.Add(difference, c, 0f);
            }
        }
    }

    /// <summary>
    /// Setting FirstTick after the redraw makes the next frame show the latest snapshot at once
    /// instead of counting toward it.
    /// </summary>
    public void ForceRefresh() {
        OnResourceTick(GameApi.Instance.ResourceSnapshot);
        FirstTick = true;
    }

    /// <summary>
    /// Unsubscribes so the GameApi event stops calling into a destroyed component.
    /// </summary>
    void OnDestroy() {
        GameApi.Instance.OnResourceSnapshot -= OnResourceTick;
    }
}
