/*
 * Shows the chat of one named channel as rows in an NGUI table. Rows come from the stored history,
 * replayed once in Start, and from live messages raised by the static ChatClientManager event.
 * Every message goes through OnChatMessage, which drops other channels, picks a prefab and
 * initializer by message kind, then trims old rows and schedules a reposition. Rows are ordered by
 * CompareChatEntriesByTime, a repeating timer refreshes their relative-time labels, and OnDestroy
 * removes the subscriptions made in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CALTAVIA.Network.Messages;

public class UIChatTab : MonoBehaviour 
{
    public UIInput TextInput;
    public GameObject ChatEntryPrefab;
    public GameObject ShareMessagePrefab;
    public GameObject ShareReportMessagePrefab;
    public UITable Table;
    public string ChannelName;

    public bool OddRow;

    #region MonoBehaviour

    void Start()
    {
        OddRow = false;

        ChatClientManager.OnChatMessage += OnApiChatMessage;

        foreach(var entry in ChatClientManager.Instance.ChatMessageHistory[ChannelName])
        {
            // History replay passes skipCleanup, so no rows are trimmed here; trimming waits for
            // the next live message.
            OnChatMessage(entry, true);
        }

        Table.onCustomSort += CompareChatEntriesByTime;

        Table.repositionNow = true;

        // The first refresh comes after 10 seconds on the alliance tab and 15 on others, then
        // every 10 seconds on both, so the two kinds of tab refresh at different moments.
        if (ChannelName == "alliance")
            InvokeRepeating("UpdateTimeLabels", 10.0f, 10.0f);
        else
            InvokeRepeating("UpdateTimeLabels", 15.0f, 10.0f);

        UIMessagingToggleButton.OnToggle += HandleOnToggle;
    }

    #endregion

    #region Event-Handling

    private void HandleOnToggle(bool visibility)
    {
        Table.repositionNow = true;
    }

    /// <summary>
    /// Both events are static, so without these removals they would keep calling into this
    /// destroyed tab.
    /// </summary>
    void OnDestroy()
    {
        ChatClientManager.OnChatMessage -= OnApiChatMessage;
        UIMessagingToggleButton.OnToggle -= HandleOnToggle;

    }

    /// <summary>
    /// Live messages keep cleanup on, unlike the history replay in Start.
    /// </summary>
    void OnApiChatMessage(ChatMessage message)
    {
        OnChatMessage(message);
    }

    void OnChatMessage(ChatMessage message, bool skipCleanup=false)
    {
        if (message.Channel != ChannelName)
            return;

        string rank = string.Empty;

        // Shared coordinates and reports are checked before the channel, so they get their own
        // prefabs in any channel; because the alliance test comes before the System test,
        // system-type messages in the alliance channel never get TextColor.
        if (message.ChatType == ChatMessageType.SharedCoords)
        {
            UIShareMessageEntry entry = Table.AddChildPrefab<UIShareMessageEntry>(ShareMessagePrefab);
            entry.InitializeShareData(message);
        }
        else if (message.ChatType == ChatMessageType.SharedReport)
        {
            UIShareReportMessageEntry entry = Table.AddChildPrefab<UIShareReportMessageEntry>(ShareReportMessagePrefab);
            entry.InitializeShareData(message);
        }
        else if (ChannelName == "alliance")
        {
            if (message.Sender != null)
            {
                // The key is built from the role's name, so a role X reads ui.alliance_rank_X.
                rank = GarnetecLocalization.GetFormattedValue("ui.alliance_rank_" + message.Sender.AllianceRole.ToString());

                UIChatEntry entry = Table.AddChildPrefab<UIChatEntry>(ChatEntryPrefab);
                entry.Initialize(message.Sender.Label, rank, message.Text, message.SenderTime, message.Sender.Id, message.Sender.AllianceId);
            }
            else //System-Message
            {
                // Messages without a sender get an empty name and rank and ids 0.
                rank = string.Empty;

                UIChatEntry entry = Table.AddChildPrefab<UIChatEntry>(ChatEntryPrefab);
                entry.Initialize(string.Empty, rank, message.Text, message.SenderTime, 0, 0);
            }
        }
        else if (message.ChatType == ChatMessageType.System)
        {
            UIChatEntry entry = Table.AddChildPrefab<UIChatEntry>(ChatEntryPrefab);
            entry.Initialize(string.Empty, string.Empty, message.Text, message.SenderTime, 0, 0);
            entry.LabelTextMessage.color = message.TextColor;
        }
        else
        {
            if(message.Sender != null)
            {
                UIChatEntry entry = Table.AddChildPrefab<UIChatEntry>(ChatEntryPrefab);
                entry.Initialize(message.Sender.Label, message.Sender.AllianceName, message.Text, message.SenderTime, message.Sender.Id, message.Sender.AllianceId);
                entry.UpdateAllianceLabel();
            }
            else // System-Message
            {
                Table.AddChildPrefab<UIChatEntry>(ChatEntryPrefab).Initialize(string.Empty, string.Empty, message.Text, message.SenderTime, 0, 0);
            }  
        }

        if (!skipCleanup)
        {
            // remove old
            CleanUp();
        }

        Table.DelayedReposition();
    }

    #endregion

    /// <summary>
    /// Keeps the first 30 children in the order GetChildList returns and destroys the rest; with 32
    /// children, the 31st and 32nd go.
    /// </summary>
    private void CleanUp()
    {
        int count = 0;

        foreach (Transform child in Table.GetChildList())
        {
            count++;

            if (count > 30)
            {
                NGUITools.Destroy(child.gameObject);
            }
        }
    }

    private void UpdateTimeLabels()
    {
        // Without includeInactive, only active entries are refreshed.
        foreach(UIChatEntry entry in Table.GetComponentsInChildren<UIChatEntry>())
        {
            entry.UpdateSecondsAgoLabel();
        }
    }

    #region Interactions

    /// <summary>
    /// This tab adds a row only through OnChatMessage, so the sent text appears once it arrives
    /// through the chat event.
    /// </summary>
    public void SendChatMessage()
    {
        DisableLogging.Logger.Log("Post message to: " + ChannelName);
        ChatClientManager.Instance.SendChatMessage(ChannelName, TextInput.value);

        TextInput.value = string.Empty;
        
    }

    #endregion

    #region Comparer

    /// <summary>
    /// Sorts newest first and never returns 0: a at 100 and b at 200 gives 1, so a goes after b;
    /// equal times also give 1.
    /// </summary>
    private static int CompareChatEntriesByTime(Transform a, Transform b)
    {
        UIChatEntry entry1 = a.GetComponent<UIChatEntry>();
        UIChatEntry entry2 = b.GetComponent<UIChatEntry>();

        return entry1.SenderTime <= entry2.SenderTime ? 1 : -1;
    }

    #endregion

}
