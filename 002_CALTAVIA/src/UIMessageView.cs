/*
 * Runs the message screen. Personal headers are kept newest first in MessageHeaders and feed
 * HeaderListView through the data source members; alliance-sourced headers go straight into
 * AllianceMessageHeaderTable. Start subscribes to GameApi events and asks for headers, and
 * received, sent and diplomacy events clear both lists and fetch them again. RequestMessageBody
 * makes a header current and asks for its bodies. The bodies arrive one at a time, are added by a
 * throttled coroutine, and a null body marks the end. LateUpdate then resets the scroll view once
 * for each frame that handled bodies.
 */
using UnityEngine;
using System.Collections;
using CALTAVIA.Network.Objects;
using System.Collections.Generic;
using System;

public class UIMessageView : MonoBehaviour, FFListViewDataSource {
	
	public GameObject			BodyPrefab;
	public GameObject			HeaderPrefab;
	public GameObject			LoadingObject;
	
	public UITable				PersonalMessageBodyTable;
	public FFEmojiLabelAddon	PersonalSubjectLabel;
	public FFEmojiLabelAddon	SenderLabel;
	
	public UITable				AllianceMessageHeaderTable;
	public GameObject			AllianceMessagePrefab;
	public GameObject			NoMessageSelectedObject;
	public GameObject			HasMessageSelectedObject;
	
	public UIScrollView			BodyScrollView;
	public UIInput				ReplyInput;
	MessageHeader				CurrentHeader;
	public FFListView			HeaderListView;
	private List<MessageHeader>  MessageHeaders;
	
	/// <summary>
	/// Reduces the difference to -1, 0 or 1 for sort delegates, e.g. (9, 5) gives 1 and (5, 9)
	/// gives -1.
	/// </summary>
	public static int CompareLong(long a , long b ) {
		long diff = a - b;
	    return (diff > 0) ? 1 : (diff < 0) ? -1 : 0;
	}
	
	private void Awake() {
	    MessageHeaders = new List<MessageHeader>();
		// The list and the data source are set in Awake so RecordCount and UpdateCell work
		// whenever the list view first asks.
		HeaderListView.DataSource = this;
		
	}
	
	public void OnTabDidShowContent(string id) {
		if (id == "Personal") {
			HeaderListView.UpdateViewPortHeight();
			HeaderListView.RecordsUpdated(false);
		}
	}
	
	private void Start() {
		// Bodies sort oldest first. The alliance table swaps the arguments, so it sorts newest
		// first.
		PersonalMessageBodyTable.onCustomSort += delegate( Transform a, Transform b ) {
			return CompareLong(a.GetComponent<UIMessageBodyEntry>().Sent, b.GetComponent<UIMessageBodyEntry>().Sent);
		};
		AllianceMessageHeaderTable.onCustomSort += delegate( Transform a, Transform b ) {
			return CompareLong(b.GetComponent<UIFullMessageEntry>().CurrentHeader.Sent,a.GetComponent<UIFullMessageEntry>().CurrentHeader.Sent);
		};
		GameApi.Instance.OnMessageHeader += OnMessageHeader;	
		GameApi.Instance.OnMessageBody += OnMessageBody;
		GameApi.Instance.OnMessageReceived += OnMessageReceived;
		GameApi.Instance.OnMessageSent += OnMessageSent;
		GameApi.Instance.OnDiplomacyUpdated += OnDiplomacyUpdated;

		
		// Headers come back one by one through OnMessageHeader.
		GameApi.Instance.GetMessageHeaders();
	}
	
	/// <summary>
	/// Removes exactly the handlers that Start added, so the GameApi singleton keeps no reference
	/// to this destroyed view.
	/// </summary>
	void OnDestroy() {
		GameApi.Instance.OnMessageHeader -= OnMessageHeader;	
		GameApi.Instance.OnMessageBody -= OnMessageBody;
		GameApi.Instance.OnMessageReceived -= OnMessageReceived;
		GameApi.Instance.OnMessageSent -= OnMessageSent;
		GameApi.Instance.OnDiplomacyUpdated -= OnDiplomacyUpdated;
	}

	/// <summary>
	/// Any change of friends or foes rebuilds both header lists from scratch, presumably because
	/// each sender label carries a diplomacy status emoji.
	/// </summary>
	void OnDiplomacyUpdated (long[] friends, long[] foes) {
		ClearMessageHeaders();
		AllianceMessageHeaderTable.ClearContent();			
		GameApi.Instance.GetMessageHeaders();
	}
	
	private void OnMessageReceived(string id, string sender, string subject) {
		ClearMessageHeaders();
		AllianceMessageHeaderTable.ClearContent();			
		GameApi.Instance.GetMessageHeaders();
		if (CurrentHeader != null)
		{
			RequestMessageBody(CurrentHeader);
		}
	}
	
	void OnMessageSent(int _) {
		ClearMessageHeaders();
		AllianceMessageHeaderTable.ClearContent();			
		GameApi.Instance.GetMessageHeaders();
	}
	
	/// <summary>
	/// Counts the bodies handled since the last LateUpdate, which resets it to zero.
	/// </summary>
	private int ProcessedInFrame;
	IEnumerator ProcessBody(MessageBody body, string headerId) {
		// Counts 0 to 5 pass at once, so six bodies are added per frame. A seventh waits until the
		// end of frame, after LateUpdate has cleared the count.
		while (ProcessedInFrame > 5) {
			yield return new WaitForEndOfFrame();
		}
		ProcessedInFrame++;
		// Bodies for a header that is no longer current are dropped. A null body ends the batch:
		// the table is laid out once and the loading indicator is hidden.
		if (body != null && CurrentHeader.Id == headerId) {
			PersonalMessageBodyTable.AddChildPrefab<UIMessageBodyEntry>(BodyPrefab).Initialize(body);
		} else if (body == null) {
            PersonalMessageBodyTable.Reposition();
			LoadingObject.SetActive( false );
		}
	}
	
	
	/// <summary>
	/// Nothing happens until a header is selected. This also keeps ProcessBody from reading the Id
	/// of a null CurrentHeader.
	/// </summary>
	void OnMessageBody(MessageBody body, string headerId) {
        if (CurrentHeader != null)
        {
            StartCoroutine(ProcessBody(body, headerId));
        }
	}
	
	void LateUpdate() {
		if (ProcessedInFrame > 0) {
			Debug.Log("Processing done in frame + " + Time.frameCount);
			ProcessedInFrame = 0;
			// Runs once after a frame's batch of bodies rather than once per added body.
			BodyScrollView.ResetPosition();
			BodyScrollView.UpdateScrollbars(true);
			BodyScrollView.SetDragAmount(0,1,false);
		}
	}

	
	void OnViewShow() {
		HeaderListView.RecordsUpdated(false);
		PersonalMessageBodyTable.Reposition();
	}
	
	public void CurrentHeaderUserInfo() {
		// Opens the menu for the other party: the recipient when the player sent the message,
		// otherwise the sender along with the sender's alliance id.
		if (CurrentHeader.Sender.PlayerId == GameApi.Instance.PlayerId )
		{
			UIViewManager.Instance.ShowUserInteractionMenu( CurrentHeader.RecipientId, CurrentHeader.Recipient, true, -1, 0 );	
		} 
		else
		{
			UIViewManager.Instance.ShowUserInteractionMenu( CurrentHeader.Sender.PlayerId, CurrentHeader.Sender.Label, true, CurrentHeader.Sender.AllianceId, 0 );	
		}

	}
	
	/// <summary>
	/// Null headers and headers from blacklisted senders are dropped. PLAYER messages go to the
	/// sorted personal list and all other sources become alliance table entries. A header matching
	/// the open message reloads its bodies.
	/// </summary>
	void OnMessageHeader(MessageHeader header) {
		if (header == null) {
			return;
		}
		
		if (GameApi.Instance.IsBlacklisted( header.Sender.PlayerId )) {
			return;		
		}

		if (header.SourceType == MessageSourceType.PLAYER) {
			AddMessageHeader (header);
		}
		else {
			AllianceMessageHeaderTable.AddChildPrefab<UIFullMessageEntry>(AllianceMessagePrefab).Initialize( header );
		}
		
		if (CurrentHeader != null && CurrentHeader.MessageId == header.MessageId ) {
			RequestMessageBody( CurrentHeader );	
		}
	}
	
	
	/// <summary>
	/// Both header lists are cleared before the reply is sent. Headers are fetched again here only
	/// on ERROR. Afterwards the open header is marked Replied, which header rows pick up in Update,
	/// and its bodies are reloaded.
	/// </summary>
	IEnumerator ExecuteSendMessage() {
		ClearMessageHeaders();
		AllianceMessageHeaderTable.ClearContent();		
		LoadingObject.SetActive( true );
		var request = GameApi.Instance.ReplyToMessage(CurrentHeader.Id, ReplyInput.value);
		request.watch();
		while(!request.Finished) yield return null;
		if (request.Status == CALTAVIA.Network.Requests.RequestStatus.ERROR) {
			GameApi.Instance.GetMessageHeaders();
		} 
		
		if (CurrentHeader != null) {
			CurrentHeader.Replied = true;
			RequestMessageBody( CurrentHeader );
		}
	}
	
	/// <summary>
	/// Shows the selection panel and clears the old bodies before changing CurrentHeader, so bodies
	/// that arrive later attach to the new header.
	/// </summary>
	public void RequestMessageBody( MessageHeader header ) {
		NoMessageSelectedObject.SetActive( false );
		HasMessageSelectedObject.SetActive( true );
		PersonalMessageBodyTable.ClearContent();
		CurrentHeader = header;
		PersonalSubjectLabel.text = header.Subject;

		if (header.Sender.PlayerId == GameApi.Instance.PlayerId)
		{
			SenderLabel.text = header.Recipient;
		}
		else
		{
			SenderLabel.text = header.Sender.Label + GameApi.Instance.GetDiplomacyStatusEmoji(header.Sender.AllianceId);
		}
		GameApi.Instance.GetMessageBodies( header.Id, true );
	}
	
	
	public void ReplyToCurrentId() {
		// Whitespace-only input is ignored. Clearing the input right after StartCoroutine is fine
		// because the coroutine reads ReplyInput.value before its first yield.
		if (!string.IsNullOrEmpty(ReplyInput.value.Trim()))
		{
			StartCoroutine (ExecuteSendMessage ());
		    ReplyInput.value = string.Empty;
		}
	}
	
	/// <summary>
	/// Arguments swapped so that a larger Sent value, a newer message, sorts first.
	/// </summary>
	private int CompareMessageHeader (MessageHeader a, MessageHeader b) {
		return CompareLong (b.Sent, a.Sent);
	}
	
	public void ClearMessageHeaders() {
        MessageHeaders.Clear();
		HeaderListView.RecordsUpdated(false);
	}	

	
	public void AddMessageHeader(MessageHeader header) {
        MessageHeaders.Add(header);
		// The whole list is sorted again for each added header to keep newest first.
		MessageHeaders.Sort( CompareMessageHeader );
		HeaderListView.RecordsUpdated(true);
	}
	
	/// <summary>
	/// Indices outside the list blank the reused cell through Initialize(null).
	/// </summary>
	public void UpdateCell(GameObject go, int recordIndex) {
        if(recordIndex >= 0 && recordIndex < MessageHeaders.Count) {
            go.GetComponent<UIMessageHeaderEntry>().Initialize(MessageHeaders[recordIndex]);
        } else {
            go.GetComponent<UIMessageHeaderEntry>().Initialize(null);
        }
	}

	public int RecordCount {
		get { return MessageHeaders.Count; }
	}

	public int CellHeight {
		get {
			return 80;
		}
	}
	
	public GameObject CellPrefab {
		get {
			return HeaderPrefab;
		}
	}
}
