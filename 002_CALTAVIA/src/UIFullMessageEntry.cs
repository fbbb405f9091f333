/*
 * Shows one full message. Initialize with a header fills the subject, date and sender and
 * subscribes to message-body updates. Start then requests the body, and the handler writes the
 * body text once it arrives. Every text change runs DoLayout, which resizes the entry to the body
 * label's height and repositions the enclosing UITable. Initialize must be called before Start,
 * since Start sends the stored HeaderId; OnDestroy removes the subscription.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIFullMessageEntry : MonoBehaviour
{
	public FFEmojiLabelAddon Subject;
	public FFEmojiLabelAddon Body;
	public UILabel DateLabel;
	public FFEmojiLabelAddon FromLabel;
	public GameObject Content;
	private string HeaderId;
	public CALTAVIA.Network.Objects.MessageHeader CurrentHeader;

	public void Initialize(string subject, string body)
	{
		Subject.text = subject;
		Body.text = body;
	}

	public void Initialize(string subject, string body, long sent)
	{
		Subject.text = subject;
		Body.text = body;
		SetDateLabel(sent);
	}

	public void Initialize(MessageHeader header)
	{
		CurrentHeader = header;
		Subject.text = header.Subject;
		SetDateLabel(header.Sent);

		if (FromLabel != null)
		{
			FromLabel.text = header.Sender.Label + GameApi.Instance.GetDiplomacyStatusEmoji(header.Sender.AllianceId);
		}

		GameApi.Instance.OnMessageBody += new GameApi.MessageBodyHandler(HandleOnMessageBody);
		HeaderId = header.Id;
	}

	private void Start()
	{
		GameApi.Instance.GetMessageBodies(HeaderId, true);
		DoLayout();
	}

	private void OnDestroy()
	{
		// Removing with a new delegate works because delegates are compared by target and method.
		GameApi.Instance.OnMessageBody -= new GameApi.MessageBodyHandler(HandleOnMessageBody);
	}

	private void HandleOnMessageBody(MessageBody body, string headerId)
	{
		// Bodies for other messages are ignored; the match is made against the header's MessageId.
		if ((body != null) && (body.Id == CurrentHeader.MessageId))
		{
			if (Body != null)
			{
				Body.text = body.Body;
			}

			DoLayout();
		}
	}

	[ContextMenu("Do Layout")]
	private void DoLayout()
	{
		// Forces the label to reprocess its text, so its height reflects the new body before the
		// height is used below.
		Body.label.MarkAsChanged();
		Body.label.ProcessText();
		Body.UpdateText();

		UIWidget[] componentsInChildren = transform.GetComponentsInChildren<UIWidget>();

		foreach (UIWidget widget in componentsInChildren)
		{
			widget.SetDirty();
			widget.UpdateAnchors();
		}

		UIWidget component = GetComponent<UIWidget>();
		// For example, a label 240 high gives 177 + 240 = 417.
		component.height = 177 + Body.label.height;

		// Anchors are refreshed again so that children anchored to this widget follow its new
		// height.
		foreach (UIWidget widget2 in componentsInChildren)
		{
			widget2.SetDirty();
			widget2.UpdateAnchors();
		}

		component.ResizeCollider();
		UITable componentInParent = GetComponentInParent<UITable>();

		if (componentInParent != null)
		{
			componentInParent.Reposition();
		}
	}

	[ContextMenu("Anchor Reset")]
	private void ResetAllAnchors()
	{
		UIWidget[] componentsInChildren = transform.GetComponentsInChildren<UIWidget>();
		// Walks the widgets in reverse order. Unlike DoLayout, it only flags the parent table to
		// reposition on its next update.
		System.Array.Reverse(componentsInChildren);

		foreach (UIWidget widget in componentsInChildren)
		{
			DisableLogging.Logger.Log("Update anchor: " + widget.gameObject.name);
			widget.SetDirty();
			widget.UpdateAnchors();
		}

		UITable componentInParent = GetComponentInParent<UITable>();

		if (componentInParent != null)
		{
			componentInParent.repositionNow = true;
		}
	}

	private void SetDateLabel(long sent)
	{
		// DateLabel is optional, and entries without one skip the date.
		if (DateLabel != null)
		{
			DateLabel.text = NumberFormatter.DurationApprox(sent);
		}
	}

	public void Reply()
	{
		UIViewManager.Instance.SendMessageTo(CurrentHeader.Sender.PlayerId, CurrentHeader.Sender.Label, CurrentHeader);
	}
}
