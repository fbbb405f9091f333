/*
 * Draws one row of the personal header list. The list view reuses the row for any record index.
 * Initialize(null) blanks the row and hides it by setting alpha to zero. A real header picks the
 * icon and color from its state: sent by the player, replied, unread or read. Update catches
 * Replied being set later on the same header object. RequestBodies shows an unread received
 * message as read, then asks the parent UIMessageView to load its bodies.
 */
using UnityEngine;

using CALTAVIA.Network.Objects;

public class UIMessageHeaderEntry : MonoBehaviour {

	public FFEmojiLabelAddon SubjectLabel;
	public FFEmojiLabelAddon SenderLabel;
	public UILabel DateLabel;
	public UISprite IconSprite;
	public string SpriteNameUnread;
	public string SpriteNameReplied;
	public string SpriteNameRead;
	public Color ColorNewMessage;
	public Color ColorRead;
	public Color ColorReplied;
	public MessageHeader CurrentHeader;
	
	public void Initialize (MessageHeader header) {

        if (header == null)
        {
			CurrentHeader = null;
			SubjectLabel.text = string.Empty;
			SenderLabel.text = string.Empty;
			DateLabel.text =  string.Empty;
			IconSprite.gameObject.SetActive( false );
			GetComponent<UISprite>().alpha = 0;
			return;
		}
		SubjectLabel.text = header.Subject;
		SenderLabel.text = header.Sender.Label + GameApi.Instance.GetDiplomacyStatusEmoji(header.Sender.AllianceId);
	  
		CurrentHeader = header;
        DateLabel.text =  NumberFormatter.DurationApprox( header.Sent );

		// For messages the player sent, the recipient replaces the sender name and the icon always
		// shows replied.
		if (GameApi.Instance.PlayerId.Equals(header.Sender.PlayerId))
        {
			IconSprite.color = ColorReplied;
			IconSprite.spriteName = SpriteNameReplied;
            SenderLabel.text = header.Recipient;

        }
		else 
		{
			SenderLabel.text = header.Sender.Label + GameApi.Instance.GetDiplomacyStatusEmoji(header.Sender.AllianceId);

			// Replied takes priority over the read state, and a Read value of zero means unread.
			if (header.Replied) 
			{
				IconSprite.color = ColorReplied;
				IconSprite.spriteName = SpriteNameReplied;
			} else if (header.Read == 0) {
				IconSprite.color = ColorNewMessage;
				IconSprite.spriteName = SpriteNameUnread;
			} else {
				IconSprite.color = ColorRead;
				IconSprite.spriteName = SpriteNameRead;
			}

        }
		
		IconSprite.gameObject.SetActive( true );
		GetComponent<UISprite>().alpha = 1;

	}
	
	void Update() {
		// Polled every frame because another component can set Replied on the shared header
		// without calling Initialize again; UIMessageView does this after a reply.
		if (CurrentHeader != null && CurrentHeader.Replied && IconSprite.spriteName != SpriteNameReplied ) {
			IconSprite.spriteName = SpriteNameReplied;
			IconSprite.color = ColorReplied;
		}
	}
	
	public void RequestBodies()
    {
        if (CurrentHeader != null)
        {
            // The icon changes only for an unread, unreplied message received from someone else.
            // The body request is made in every case that has a header.
            if (!GameApi.Instance.PlayerId.Equals(CurrentHeader.Sender.PlayerId)
                && CurrentHeader.Read == 0 && !CurrentHeader.Replied)
            {
                IconSprite.color = ColorRead;
                IconSprite.spriteName = SpriteNameRead;
            }

            GetComponentInParent<UIMessageView>().RequestMessageBody(CurrentHeader);
        }
	}
}
