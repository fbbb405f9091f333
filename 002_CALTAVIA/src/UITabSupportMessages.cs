using CALTAVIA.Network.Objects;
using UnityEngine;

/// <summary>
/// Support tab of the message view: lists the announcements of this session, newest first, and
/// shows the selected one; selecting an unread one acknowledges it.
/// </summary>
public class UITabSupportMessages : MonoBehaviour
{
	public UITable Table;
	public GameObject EntryPrefab;
	public UILabel SubjectLabel;
	public UILabel BodyLabel;

	void Start()
	{
		GameApi.Instance.OnAnnouncement += HandleOnAnnouncement;
	}

	void OnDestroy()
	{
		GameApi.Instance.OnAnnouncement -= HandleOnAnnouncement;
	}

	void OnShowContent()
	{
		Refresh();
	}

	void HandleOnAnnouncement(MessageAnnouncement announcement)
	{
		Refresh();
	}

	void Refresh()
	{
		Table.ClearContent();
		for (int i = GameApi.Instance.Announcements.Count - 1; i >= 0; i--)
		{
			Table.AddChildPrefab<UIAnnouncementHeaderEntry>(EntryPrefab).Initialize(GameApi.Instance.Announcements[i]);
		}
		Table.repositionNow = true;
	}

	public void OnAnnouncementSelected(long id)
	{
		MessageAnnouncement announcement = GameApi.Instance.Announcements.Find(a => a.Id == id);
		if (announcement == null)
		{
			return;
		}

		SubjectLabel.text = announcement.Subject;
		BodyLabel.text = announcement.Message;

		if (!announcement.Read)
		{
			announcement.Read = true;
			GameApi.Instance.AcknowledgeAnnouncement(id);
			Refresh();
		}
	}
}
