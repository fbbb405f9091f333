/*
 * Turns incoming chat messages into preview bubbles while the messaging panel is hidden.
 * Qualifying messages are queued, and Update spawns one child bubble at most every DequeueInterval
 * seconds. Opening the panel destroys the bubbles shown so far and drops the ones still queued.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPreviewChatMessageManager : MonoBehaviour
{
	#region Inspector Configuration

	public GameObject Prefab;

	#endregion

	#region Instance Variables

	public Queue<QueuedMessage> MessageQueue;

	public float DequeueInterval;
	/// <summary>
	/// Time.time after which the next queued bubble may be shown.
	/// </summary>
	public float NextMessageAt;

	public struct QueuedMessage
	{
		public QueuedMessage(string title, string message, Color color = default(Color))
		{
			Title = title;
			Message = message;
			TitleColor = color;
		}

		public string Title;
		public string Message;
		public Color TitleColor;
	}

	#endregion

	#region Inspector Events

	void Awake()
	{
		MessageQueue = new Queue<QueuedMessage>();
	}

	void Start()
	{
		ChatClientManager.OnChatMessage += this.ChatClientManager_OnChatMessage;
		UIMessagingToggleButton.OnToggle += this.UIMessagingToggleButton_OnToggle;
	}

	void OnDestroy()
	{
		ChatClientManager.OnChatMessage -= this.ChatClientManager_OnChatMessage;
		UIMessagingToggleButton.OnToggle -= this.UIMessagingToggleButton_OnToggle;
	}

	void ChatClientManager_OnChatMessage(ChatMessage message)
	{
		// Both stored settings default to 1, meaning on. When the alliance preview applies, a
		// message is never also checked as a mention. With that preview turned off, alliance
		// messages can still become mentions.
		if (ClientPlatform.StorageGet("chat_preview_bubble", 1) == 1 && message.Channel == "alliance" && message.Sender != null && !UIMessagingToggleButton.Visible)
		{
			this.AddMessage(message.Sender.Label, message.Text);
		}
		else if (ClientPlatform.StorageGet("chat_mention_bubble", 1) == 1 && message.Sender != null && !UIMessagingToggleButton.Visible)
		{
			Debug.Log("Check of message contains " + GameApi.Instance.PlayerName.ToLower());
			// Case-insensitive substring test, so a message is a mention when the player's name
			// appears anywhere in its text.
			if (message.Text != null && message.Text.ToLower().Contains(GameApi.Instance.PlayerName.ToLower()))
			{
				this.AddMention(message.Sender.Label, message.Text);
			}
		}
	}

	void UIMessagingToggleButton_OnToggle(bool nowVisible)
	{
		if (nowVisible)
		{
			this.ResetAndRemoveMessages();
		}
	}

	void Update()
	{
		if (MessageQueue.Count > 0 && NextMessageAt < Time.time)
		{
			var message = MessageQueue.Dequeue();
			ShowMessage(message.Title, message.Message, message.TitleColor);
			NextMessageAt = Time.time + DequeueInterval;
		}
	}

	#endregion

	#region Public Methods

	void ShowMessage(string playername, string message, Color color)
	{
		GameObject obj = NGUITools.AddChild(gameObject, Prefab);
		obj.GetComponent<UIPreviewChatMessage>().Initialize(playername, message, color);
	}

	public void AddMessage(string playername, string message)
	{
		MessageQueue.Enqueue(new QueuedMessage(playername, message));
	}

	public void AddMention(string fromPlayername, string message)
	{
		// Mentions get a red title and quoted text. Plain previews use default(Color), which keeps
		// the prefab's colour.
		MessageQueue.Enqueue(new QueuedMessage(string.Format("Mention by {0}", fromPlayername), string.Format("\"{0}\"", message), Color.red));
	}

	public void ResetAndRemoveMessages()
	{
		// GetComponentsInChildren includes this object's own transform, which is skipped so the
		// manager itself survives.
		foreach (var trans in GetComponentsInChildren<Transform>())
		{
			if (trans != transform)
			{
				NGUITools.Destroy(trans.gameObject);
			}
		}

		MessageQueue.Clear();
	}
	#endregion
}
