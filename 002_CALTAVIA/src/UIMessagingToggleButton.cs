/*
 * Toggles the messaging bar and counts recent alliance chat while the bar is closed. Visible and
 * NewMessages are static, so every instance shares them. ToggleState flips Visible, notifies
 * OnToggle and closes the task list when the bar opens. On this instance's first toggle it also
 * posts two global system messages. While the bar is open, messages are pending and the alliance
 * tab is active, Update sends OnShowContent to the tab every frame.
 */
using UnityEngine;

public class UIMessagingToggleButton : MonoBehaviour {

    public UITweenGroup TweenGroupMessagingBar;
    public UISprite Sprite;
    public UITweenGroup TweenNewReports;

	public UITabContentAllianceSwitch AllianceTab;
	
	public static int 				NewMessages;
	
	public static bool Visible;
	public delegate void OnToggleHandler( bool nowVisible );
	public static event OnToggleHandler OnToggle;
	
	public Color GlobalChatMessageColor1;
	public Color GlobalChatMessageColor2;

    private bool IsNotifying;
    private bool FirstToggle;

	void Start () {
		FirstToggle = true;
		NewMessages = 0;
		ChatClientManager.OnChatMessage += OnChatMessage;		
	}

	void OnDestroy() {
		ChatClientManager.OnChatMessage -= OnChatMessage;
	}

	void OnChatMessage (ChatMessage message) {
		if (message.Channel == "alliance" && !TweenGroupMessagingBar.EndState && 
				(GameApi.Instance.GetServerTime() - message.SenderTime < 1000*1)) {
			++ NewMessages;
		}
	}

	void Update () {
		if (TweenGroupMessagingBar.EndState && NewMessages != 0 && AllianceTab.isActiveAndEnabled) {
			AllianceTab.SendMessage("OnShowContent");
		}
	}

    public void ToggleState()
    {
		if (FirstToggle) {
			ChatClientManager.Instance.AddSystemMessage("global", "global_1", new object[0], GameApi.Instance.GetServerTime(), GlobalChatMessageColor1);
			ChatClientManager.Instance.AddSystemMessage("global", "global_2", new object[0], GameApi.Instance.GetServerTime(), GlobalChatMessageColor2);
			FirstToggle = false;
		}
        Visible = !Visible;
        if (OnToggle != null)
        {
            OnToggle(Visible);
        }
        if (Visible)
        {
            UITaskList.Instance.Close();
        }
    }
}
