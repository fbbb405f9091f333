/*
 * Turns server chat messages and chat events into ChatMessage objects, stores them in per-channel
 * histories and rebroadcasts them through the static OnChatMessage event. Only one instance lives:
 * a duplicate destroys its GameObject in Awake. Start subscribes to GameApi's chat events and
 * OnDestroy unsubscribes. Events choose their message by channel and event name, and shared
 * coordinates and shared reports carry deserialized JSON payloads rather than text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Objects;

/// <summary>
/// SharedCoordInfo and SharedReportInfo are set only for SharedCoords and SharedReport messages,
/// and Text only for player and event text.
/// </summary>
public class ChatMessage
{
    public CALTAVIA.Network.Objects.ChatMember Sender;
    public long SenderTime;
    public string MessageType;
    public string Text;
    public string Channel;

    public Color TextColor;

    public SharableWorldTileInformation SharedCoordInfo;
    public SharableReportInformation SharedReportInfo;
    public ChatMessageType ChatType;
}

public class ChatClientManager : MonoBehaviour
{
    public delegate void OnChatMessageHandler(ChatMessage message);
    /// <summary>
    /// Each history keeps at most 25 entries, dropping the oldest first.
    /// </summary>
    public const int HistoryMaxLength=25;

    public static event OnChatMessageHandler OnChatMessage;
    public static ChatClientManager Instance;

    /// <summary>
    /// Only the "global" and "alliance" keys are created, so messages for any other channel are
    /// broadcast but never stored.
    /// </summary>
    public Dictionary<string,List<ChatMessage>> ChatMessageHistory;

    void Awake(){
        // The duplicate returns before touching Instance, so the first instance stays registered.
        if(Instance!=null) {
            DisableLogging.Logger.LogError("ChatClientManager.Instance != null. Destroying instance.");
            Destroy(gameObject);
            return;
        }

        ChatMessageHistory = new Dictionary<string, List<ChatMessage>>();
        ResetHistory();

        Instance = this;
    }

    private void OnClientDisconnected(){
        ResetHistory();
    }

    /// <summary>
    /// Replaces both lists instead of clearing them, so a list a listener already holds keeps its
    /// old contents.
    /// </summary>
    private void ResetHistory()
    {
        ChatMessageHistory["global"] = new List<ChatMessage>();
        ChatMessageHistory["alliance"] = new List<ChatMessage>();
    }

	
	void Start () {
        GameApi.Instance.OnChatMessage					+= HandleOnChatMessage;
        GameApi.Instance.OnChatEvent					+= HandleOnGameApiChatEvent;
	}
	
	/// <summary>
	/// Lets local code post a message through the same path as server events, always typed System.
	/// </summary>
	public void AddSystemMessage(string channel, string eventName, object[] eventValues, long time, Color color = default(Color))
    {
		HandleOnChatEvent(channel, eventName, eventValues, time, color,ChatMessageType.System);
    }

    /// <summary>
    /// Server events pass no color, so the handler applies the grey or cyan default for the event
    /// kind.
    /// </summary>
    void HandleOnGameApiChatEvent(string channel, string eventName, object[] eventValues, long time)
    {
		HandleOnChatEvent(channel, eventName, eventValues, time);
	}

	/// <summary>
	/// default(Color) is transparent black, so a caller passing exactly that color also receives
	/// the default color for the event.
	/// </summary>
	void HandleOnChatEvent(string channel, string eventName, object[] eventValues, long time, Color color = default(Color), ChatMessageType type = ChatMessageType.System)
    {

        var messageText = string.Empty;
        ChatMessage chatMessage = null;

        if(channel == "alliance" && eventName == "share_coords")
        {
            // Share tile info
            var jsonShareData = eventValues.GetValue(0) as string;
            // Expects [0] the JSON, [1] the sender name and [2] the sender id; unboxing [2] to
            // long throws unless it holds a boxed long.
            var senderName = eventValues.GetValue(1) as string;
            var senderId = (long) eventValues.GetValue(2);
            SharableWorldTileInformation jsonData = null;

            if(!string.IsNullOrEmpty(jsonShareData))
            {
                jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<SharableWorldTileInformation>(jsonShareData);
            }

            // An empty JSON string, or JSON that deserializes to null, produces no message at all.
            if(jsonData != null)
            {
                chatMessage = new ChatMessage()
                    {
                        Channel = channel,
                        Sender = new ChatMember()
                            {
                                Label = senderName,
                                Id = senderId
                            },
                        SenderTime = time,
                        TextColor = Color.cyan,
                        ChatType = ChatMessageType.SharedCoords,
                        SharedCoordInfo = jsonData
                    };
            }
        }
        else if (channel == "alliance" && eventName == "share_report")
        {
            // Reports use one more slot than coordinates: [0] is an access token that is attached
            // to the deserialized report.
            var accessToken = eventValues.GetValue(0) as string;
            var jsonShareData = eventValues.GetValue(1) as string;
            var senderName = eventValues.GetValue(2) as string;
            var senderId = (long) eventValues.GetValue(3);

            Debug.Log("jsonShareData: " + jsonShareData);

            SharableReportInformation jsonData = null;

            if(!string.IsNullOrEmpty(jsonShareData))
            {
                jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<SharableReportInformation>(jsonShareData);
                jsonData.AccessToken = accessToken;
            }

            if(jsonData != null)
            {
                chatMessage = new ChatMessage()
                    {
                        Channel = channel,
                        Sender = new ChatMember()
                            {
                                Label = senderName,
                                Id = senderId
                            },
                        SenderTime = time,
                        TextColor = Color.cyan,
                        ChatType = ChatMessageType.SharedReport,
                        SharedReportInfo = jsonData
                    };
            }
        }
        else if(eventName == "adminMessage")
        {
            var canDisplay = true;
            messageText = GarnetecLocalization.GetFormattedValue("ui.chat_event_" + eventName, eventValues);
            // Admin messages default to cyan while other events default to grey.
            if(color == default(Color)) {
                color = Color.cyan;
            }

            // An optional language code in [1] limits the message to clients whose lowercased
            // current language matches it, with "en" used when no language is set.
            if(eventValues.Length >= 2 && eventValues[1] != null)
            {
                var currentLang = I2.Loc.LocalizationManager.CurrentLanguageCode;
                if(string.IsNullOrEmpty(currentLang))
                {
                    currentLang = "en";
                }
                else
                {
                    currentLang = currentLang.ToLower();
                }
                if(currentLang != eventValues[1] as string)
                {
                    canDisplay = false;
                }
            }
            if(canDisplay)
            {            
                chatMessage = new ChatMessage()
                {
                    Text = messageText,
                    Channel = channel,
                    SenderTime = time,
                    TextColor = color,
                    ChatType = type,
                };

                // A truthy [2] also shows a notification, but only when the message time is less
                // than 30 × 1000 units (30 seconds in milliseconds) behind the server time, so
                // replayed old messages don't pop up.
                if(eventValues.Length >= 3 && Convert.ToBoolean(eventValues[2]))
                {
                    if(UIViewManager.Instance != null && time > GameApi.Instance.GetServerTime() - 30 * 1000 && UIViewManager.Instance != null)
                    {
                        UIViewManager.Instance.ShowNotification(messageText);
                    }
                }
            }
        }
        else
        {
            // Any other event becomes localized text looked up with the key "ui.chat_event_" plus
            // the event name.
            messageText = GarnetecLocalization.GetFormattedValue("ui.chat_event_" + eventName, eventValues);
            if(color == default(Color)) {
                color = Color.grey;
            }
            chatMessage = new ChatMessage()
            {
                Text = messageText,
                Channel = channel,
                SenderTime = time,
                TextColor = color,
                ChatType = type,
            };
        }

        if(chatMessage != null)
	    {
		    List<ChatMessage> history = null;
		    // New entries go at the end and the loop trims from the front, e.g. the 26th message
		    // removes the first.
		    if(ChatMessageHistory.TryGetValue(channel, out history))
		    {
			    history.Add(chatMessage);
			    while (history.Count > HistoryMaxLength)
			    {
				    history.RemoveAt(0);
			    }
		    }
            if(OnChatMessage != null)
            {
                OnChatMessage(chatMessage);
            }
        }
        
    }

    void HandleOnChatMessage (string channel, ChatMember member, string message, long time)
    {
        // Messages from blacklisted senders are dropped before they reach history or listeners.
        if(GameApi.Instance.IsBlacklisted(member.Id)) return;

        // Player messages set no color or type, so these keep their default values.
        var chat = new ChatMessage()
        {
            Sender = member,
            Text = message,
            Channel = channel,
            SenderTime = time,
        };
        
        List<ChatMessage> history = null;
        if(ChatMessageHistory.TryGetValue(channel, out history))
		{
			history.Add(chat);
		    while (history.Count > HistoryMaxLength)
		    {
			    history.RemoveAt(0);
		    }
        }
        
        if(OnChatMessage != null)
        {
            OnChatMessage(chat);
        }
    }
    
    void OnDestroy () {
        GameApi.Instance.OnChatMessage -= HandleOnChatMessage;
        GameApi.Instance.OnChatEvent -= HandleOnGameApiChatEvent;
    }

    /// <summary>
    /// Only posts to the server; the message enters history when the server sends it back through
    /// HandleOnChatMessage.
    /// </summary>
    public void SendChatMessage (string channel, string message)
    {
        GameApi.Instance.PostChatMessage(channel, message);
    }
}
