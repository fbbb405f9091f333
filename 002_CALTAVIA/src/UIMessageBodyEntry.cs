/*
 * Renders one message body. Sent keeps the send time that UIMessageView's table sort reads. For
 * the player's own messages the text is right-aligned and the bubble sprite is recolored and
 * mirrored.
 */
using UnityEngine;

using CALTAVIA.Network.Objects;

public class UIMessageBodyEntry : MonoBehaviour {
	public long Sent;
	public FFEmojiLabelAddon SenderLabel;
	public UILabel DateLabel;
	public FFEmojiLabelAddon TextLabel;
	public Color OwnMessage;
	
	public void Initialize( MessageBody body)
	{
		Sent = body.Sent;
		SenderLabel.text =  body.Sender.Label;
		TextLabel.text = body.Body;
		DateLabel.text = NumberFormatter.Date( body.Sent );
		if (body.Sender.PlayerId == GameApi.Instance.PlayerId) {
			TextLabel.alignment = NGUIText.Alignment.Right;
			GetComponent<UISprite>().color = OwnMessage;
			GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
		}
	}
}
