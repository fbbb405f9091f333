/*
 * Copies text to the clipboard on a long press. An NGUI press starts a timer in Update; a drag or
 * click stops and resets it. After 0.5 s a hint is shown once, and after 2 s the texts of
 * TextToCopy are gathered, joined and copied.
 */
using UnityEngine;

public class UIHoldToCopy : MonoBehaviour {

	public MonoBehaviour[] TextToCopy;
	
	float TimePressed;
	bool CurrentlyPressed;
	bool NotificationShown;
	UIWidget OwnWidget;
	float DefaultAlpha;
	
	public string StringFormat;
	
	/// <summary>
	/// Lets a component other than a UILabel supply the text to copy.
	/// </summary>
	public interface UICopyPasteSource
	{
		string GetText();
	}
	
	void Start()
	{
		this.OwnWidget = GetComponent<UIWidget>();
		if(OwnWidget)
		{
			this.DefaultAlpha = OwnWidget.alpha;
		}
	}
	
	void OnPress(bool pressed)
	{
		Debug.Log("OnPress" + pressed);
		if(pressed)
		{
			CurrentlyPressed = true;
			Reset();
		}
	}
	
	void Reset()
	{
		TimePressed = 0;
		NotificationShown = false;
	}
	
	void OnDrag()
	{
		CurrentlyPressed = false;
		Reset();
	}
	
	void OnClick()
	{
		CurrentlyPressed = false;
		Reset();
	}
	
	void Update()
	{
		if(CurrentlyPressed)
		{
			TimePressed += Time.deltaTime;
			
			// The hint shows once per press; the 2 s copy branch is only reached on frames after
			// the hint was shown.
			if(NotificationShown == false && TimePressed > 0.5f)
			{
				if(UIViewManager.Instance != null)
				{
					UIViewManager.Instance.ShowNotification("Keep holding your finger on the text for 1 second to copy it to your clipboard.");
				}
				else {
					Debug.Log("Keep holding your finger on the text for 1 second to copy it to your clipboard.");
				}
				NotificationShown = true;
			}
			else if(TimePressed > 2f)
			{
				UIEventTrigger.BlockRelease = true;
				CopyText();
				// Clearing the flag makes each press copy at most once.
				CurrentlyPressed = false;
			}
		}
	}
	
	void CopyText()
	{
		string completeText = string.Empty;
		
		string[] individualTexts = new string[TextToCopy.Length];
		for (int i = 0; i < individualTexts.Length; i++)
		{
			MonoBehaviour label = TextToCopy[i];
			// A component that is neither a UILabel nor a UICopyPasteSource leaves its slot null.
			if(typeof(UILabel).IsAssignableFrom(label.GetType()))
			{
				individualTexts[i] = (label as UILabel).text;
			}
			else if(typeof(UICopyPasteSource).IsAssignableFrom(label.GetType()))
			{
				individualTexts[i] = (label as UICopyPasteSource).GetText();
			}
		}
		
		if(string.IsNullOrEmpty(StringFormat))
		{
			// Without a format the texts are joined with " - ", so "A" and "B" give "A - B". No
			// separator is added while the text so far is still empty.
			foreach (var item in individualTexts)
			{
				if(completeText != string.Empty)
				{
					completeText += " - ";
				}
				completeText += item;
			}
		}
		else
		{
			// Slot i fills placeholder {i} of the format.
			completeText = string.Format(StringFormat, individualTexts);
		}
		
		// If the result is empty, nothing is copied and no notice is shown.
		if(!string.IsNullOrEmpty(completeText))
		{
			UniPasteBoard.SetClipBoardString(completeText);
			if(UIViewManager.Instance != null)
			{
				UIViewManager.Instance.ShowNotification("Text copied to your clipboard!");
			}
			else {
				Debug.Log("Text copied to your clipboard!");
			}
		}
	} 
}
