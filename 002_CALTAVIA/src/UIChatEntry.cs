/*
 * Renders one chat message. Initialize fills the name, alliance, text and age labels, and
 * GameApi's endgame and diplomacy events refresh the alliance markers. Hold-to-copy returns the
 * sender's name, not the message. A UserId of 0 marks a message without a sender, which is shown
 * grey and ignores clicks.
 */
using CALTAVIA.Network.Objects;

using UnityEngine;

public class UIChatEntry : MonoBehaviour, UIHoldToCopy.UICopyPasteSource {
	public UILabel LabelName;
	public UILabel LabelNameGold;
	public UILabel LabelAlliance;
	public FFEmojiLabelAddon LabelTextMessage;
	public UILabel LabelApproxTime;

	public long UserId;
	public long UserAllianceId = 0;
	public long SenderTime;

	public string CachedMessage;
	public string Name {
		get {
			// Reads whichever name label Initialize enabled.
			return LabelNameGold.enabled ? LabelNameGold.text : LabelName.text;
		}
	}

	public UISprite EndgameSprite;
	public FFEmoji DiplomacyIcon;

	public string GetText() {
		return Name;
	}

	public Transform[] CachedChildren;
	void Awake() {
		// Caches the transforms found at Awake, including this object's own. HandleOnToggle skips
		// this object's own transform.
		CachedChildren = gameObject.GetComponentsInChildren<Transform>();
    }

    void Start() {
		GameApi.Instance.OnEndgameGoalUpdated += GameApi_Instance_OnEndgameGoalUpdated;
        GameApi.Instance.OnDiplomacyUpdated += GameApi_Instance_OnDiplomacyUpdated;
	}

    void GameApi_Instance_OnDiplomacyUpdated (long[] friends, long[] foes)
    {
        UpdateAllianceLabel();
    }

    void GameApi_Instance_OnEndgameGoalUpdated (EndgameGoal newValue, EndgameGoal oldValue)
    {
		UpdateAllianceLabel();
	}

	void OnDestroy() {
		GameApi.Instance.OnEndgameGoalUpdated -= GameApi_Instance_OnEndgameGoalUpdated;
        GameApi.Instance.OnDiplomacyUpdated -= GameApi_Instance_OnDiplomacyUpdated;
	}

    public void Initialize(string name, string alliance, string message, long time, long userId, long allianceId) {
        SenderTime = time;

        CachedMessage = message;

        // The sender whose id equals TheDonId gets the gold name label instead of the normal one.
        if (userId == GameApi.Instance.TheDonId) {
            LabelNameGold.enabled = true;
            LabelName.enabled = false;
            LabelNameGold.text = name;
        } else {
            LabelName.enabled = true;
            LabelNameGold.enabled = false;
            LabelName.text = name;
        }

		LabelAlliance.text = alliance;
        UserAllianceId = allianceId;
        
		LabelTextMessage.text = message;

        UserId = userId;

        UpdateSecondsAgoLabel();

        if (UserId == 0) {
            LabelTextMessage.color = Color.gray;
        } else {
            LabelTextMessage.color = Color.white;
        }

        LabelTextMessage.UpdateAnchors();
		UpdateSecondsAgoLabel();
	}

	/// <summary>
	/// The endgame sprite shows while the sender's alliance occupies goal_1. The diplomacy icon is
	/// hidden when the emoji is empty, and the label with icons is laid out again afterwards.
	/// </summary>
	public void UpdateAllianceLabel() {
		EndgameSprite.gameObject.SetActive(GameApi.Instance.OccupiesEndgameGoal("goal_1", UserAllianceId));

        var emoji = GameApi.Instance.GetDiplomacyStatusEmoji(UserAllianceId);
        DiplomacyIcon.gameObject.SetActive(emoji != string.Empty);
        DiplomacyIcon.Emoji = emoji;

		GetComponent<UILabelWithIcons>().Layout();
	}

	/// <summary>
	/// Toggles the background sprite and every cached child except the root, so the entry object
	/// itself stays active.
	/// </summary>
	void HandleOnToggle(bool nowVisible) {
        GetComponent<UISprite>().enabled = nowVisible;

		foreach(var child in CachedChildren) {
			if(child != transform)
				child.gameObject.SetActive(nowVisible);
		}
	}

	public void UpdateSecondsAgoLabel() {
		// The time difference is divided by 1000 before formatting, so a difference of 90000
		// becomes 90 seconds.
		var sec = (GameApi.Instance.GetServerTime() - SenderTime) / 1000;

        LabelApproxTime.text = NumberFormatter.DurationApprox((int)sec);
	}

	public void ClickEntry() {
		// Entries without a sender id open no interaction menu.
		if(UserId != 0)
            UIViewManager.Instance.ShowUserInteractionMenu(UserId, Name, true, UserAllianceId, 0);
	}
}
