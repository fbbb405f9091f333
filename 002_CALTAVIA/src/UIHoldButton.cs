/*
 * Base for buttons with a long-press action. A press starts a timer that Update advances. If 0.8
 * seconds pass without a drag or click, release events are blocked and ExecuteOnButtonHold runs
 * once. A static last-button counter tracks consecutive presses of the same button for
 * OnRepetitionDetected.
 */
using UnityEngine;

public abstract class UIHoldButton : MonoBehaviour
{
	
	static UIHoldButton LastUsedButton;
	static int LastUsedButtonCount = 0;
	
	float TimePressed;
	bool CurrentlyPressed;

	private void OnPress(bool pressed)
	{
		Debug.Log("OnPress" + pressed.ToString());
		if (pressed)
		{
			TriggerRepeatableAction();
			
			CurrentlyPressed = true;
			Reset();
		}
			
	}

	void TriggerRepeatableAction ()
	{
		// The first press of a button sets the count to 1 without a callback, so a second press in
		// a row reports 2. A press on another button restarts the count.
		if (LastUsedButton == this) {
			LastUsedButtonCount++;
			OnRepetitionDetected(LastUsedButtonCount);
		}
		else {
			LastUsedButton = this;
			LastUsedButtonCount = 1;
		}
	}
	
	private void Reset()
	{
		TimePressed = 0;
	}

	private void OnDrag()
	{
		CurrentlyPressed = false;
		Reset();
	}

	private void OnClick()
	{
		CurrentlyPressed = false;
		Reset();
	}

	private void Update()
	{
		if (CurrentlyPressed)
		{
			TimePressed += Time.deltaTime;

			if (TimePressed > 0.8f)
			{
				UIEventTrigger.BlockReleaseEvent = true;
                ExecuteOnButtonHold();
				CurrentlyPressed = false;
			}
		}
	}
	
	private void OnDestroy () {
		LastUsedButton = null;
	}

	public virtual void OnRepetitionDetected (int count) {}
    public virtual void ExecuteOnButtonHold() { }
}
