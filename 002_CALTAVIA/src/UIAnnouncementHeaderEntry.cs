/*
 * Shows one announcement as a list header row. Initialize fills in the subject, the formatted
 * start date and a read or unread status icon, or blanks the row when given null. A tap reports
 * the stored announcement's id to the enclosing UITabSupportMessages.
 */
using UnityEngine;

public class UIAnnouncementHeaderEntry : MonoBehaviour
{
	public FFEmojiLabelAddon SubjectLabel;
	public UILabel DateLabel;
    public UISprite StatusSprite;
    public UISprite BackgroundSprite;
    public string SpriteNameRead;
    public string SpriteNameUnread;
    public Color ColorRead;
    public Color ColorUnread;

    private CALTAVIA.Network.Objects.MessageAnnouncement Data;

	public void OnTap()
	{
		DisableLogging.Logger.Log("UIAnnouncementHeaderEntry.OnTap" + (Data != null ? Data.Id : -1));

		// A blank row ignores taps; GetComponentInParent searches this object first and then its
		// ancestors.
		if (Data != null) {
			GetComponentInParent<UITabSupportMessages>().OnAnnouncementSelected(Data.Id);
		}
	}

    internal void Initialize(CALTAVIA.Network.Objects.MessageAnnouncement data)
    {
		Data = data;

		// For null, both labels are emptied, the status icon is hidden and the background goes
		// fully transparent.
		if (data == null) {
			SubjectLabel.text = string.Empty;
			DateLabel.text = string.Empty;
                    StatusSprite.gameObject.SetActive(false);
                    BackgroundSprite.alpha = 0.0f;
			DisableLogging.Logger.Log("MessageAnnouncement is null");
		} else {
			DisableLogging.Logger.Log("MessageAnnouncement " + data.Subject + " - " + data.Message);
        		SubjectLabel.text =  data.Subject;
			DateLabel.text =  NumberFormatter.Date(data.ValidFrom);
			// Both the tint and the sprite are chosen from the read flag, so the read and unread
			// looks are set entirely in the inspector.
			if (data.Read)
			{
        			StatusSprite.color = ColorRead;
        			StatusSprite.spriteName = SpriteNameRead;
			}
			else
			{
        			StatusSprite.color = ColorUnread;
        			StatusSprite.spriteName = SpriteNameUnread;
			}
                    StatusSprite.gameObject.SetActive(true);
                    BackgroundSprite.alpha = 1.0f;
        }
    }
}
