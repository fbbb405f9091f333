/*
 * Composes a message to one player (possibly as a reply), to the whole alliance, or to its
 * leaders. Each Initialize overload sets the mode, recipient label and fields. DoSendMessage then
 * checks that subject and body are filled, sends the request matching the mode, and hides this
 * dialog's UIView when the watched request finishes.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using UnityEngine;
using MessageHeader = CALTAVIA.Network.Objects.MessageHeader;

public class UISendMessageDialog : MonoBehaviour
{
	public UIInput InputFieldSubject;
	public UIInput InputFieldBody;
	public UILabel ToLabel;
	public MessageHeader ReplyHeader;
	private long CurrentUserId;
	private SendMessageMode Mode;

	/// <summary>
	/// With a reply header, the subject is prefilled from it and sending goes through the reply
	/// request.
	/// </summary>
	public void Initialize(long userId, string userName, MessageHeader replyHeader)
	{
		Mode = SendMessageMode.User;
		ToLabel.text = userName;
		CurrentUserId = userId;
		InputFieldSubject.value = string.Empty;
		InputFieldBody.value = string.Empty;
		ReplyHeader = replyHeader;
		if (ReplyHeader != null)
		{
			InputFieldSubject.value = ReplyHeader.Subject;
		}
	}

	/// <summary>
	/// Both alliance modes read GameApi.Instance.Alliance.Name, so the player must be in an
	/// alliance.
	/// </summary>
	public void Initialize(bool toLeaders)
	{
		if (toLeaders)
		{
			Mode = SendMessageMode.AllianceLeader;
			ToLabel.text = GarnetecLocalization.GetFormattedValue("ui.alliance_leader_message", GameApi.Instance.Alliance.Name);
		}
		else
		{
			Mode = SendMessageMode.Alliance;
			ToLabel.text = GameApi.Instance.Alliance.Name;
		}
		InputFieldSubject.value = string.Empty;
		InputFieldBody.value = string.Empty;
		// Clearing the reply header keeps a reply from an earlier use from changing how
		// DoSendMessage sends.
		ReplyHeader = null;
	}

	private bool CheckContent()
	{
		if (string.IsNullOrEmpty(InputFieldSubject.value) || string.IsNullOrEmpty(InputFieldBody.value))
		{
			// An empty subject or body shows a modal notice and sends nothing.
			UIViewManager.Instance.ShowModal("ui.message_check_title", "ui.message_check_body", true, null, NGUIText.Alignment.Center);
			return false;
		}
		return true;
	}

	public void DoSendMessage()
	{
		if (Mode == SendMessageMode.User)
		{
			if (ReplyHeader != null)
			{
				if (CheckContent())
				{
					// A reply sends only the header's Id and the body; an edited subject is not
					// included, yet the check above still requires one.
					UIViewManager.Instance.WatchRequest(GameApi.Instance.ReplyToMessage(ReplyHeader.Id, InputFieldBody.value)).OnFinished += HandleMessageSendRequest;
				}
			}
			else if (CheckContent())
			{
				UIViewManager.Instance.WatchRequest(GameApi.Instance.SendMessageToPlayer(CurrentUserId, InputFieldSubject.value, InputFieldBody.value)).OnFinished += HandleMessageSendRequest;
			}
		}
		else if (Mode == SendMessageMode.Alliance)
		{
			if (CheckContent())
			{
				UIViewManager.Instance.WatchRequest(GameApi.Instance.SendMessageToAlliance(InputFieldSubject.value, InputFieldBody.value, false)).OnFinished += HandleMessageSendRequest;
			}
		}
		else if (Mode == SendMessageMode.AllianceLeader && CheckContent())
		{
			UIViewManager.Instance.WatchRequest(GameApi.Instance.SendMessageToAlliance(InputFieldSubject.value, InputFieldBody.value, true)).OnFinished += HandleMessageSendRequest;
		}
	}

	private void HandleMessageSendRequest(bool success)
	{
		// Hides the dialog whether the send succeeded or failed.
		GetComponent<UIView>().Hide();
	}
}
