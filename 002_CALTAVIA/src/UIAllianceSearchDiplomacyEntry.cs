/*
 * Fills one alliance search result row for a diplomacy picker with tag, name and an icon for the
 * current friend or foe status. The button is enabled only when picking would change the status to
 * IntendedStatus. Clicks go to the UIAlliancePicker found among the parents.
 */
using static CALTAVIA.Network.Messages.AllianceSearchResults;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIAllianceSearchDiplomacyEntry : MonoBehaviour
{
	public FFEmoji Icon;
	public UILabel TagLabel;
	public UILabel NameLabel;
	public UIButton Button;
	public DiplomacyStatusType IntendedStatus;

	private UIAlliancePicker Picker;
	public AllianceSearchRecord Record;

	void Start()
	{
		Picker = GetComponentInParent<UIAlliancePicker>();

		// Record must already be set when Start runs, since it is read here without a check.
		TagLabel.text = Record.Tag;
		NameLabel.text = Record.Name;

		DiplomacyStatusType status = GameApi.Instance.GetDiplomacyStatus(Record.Id);

		switch(status)
		{
			case DiplomacyStatusType.FRIEND:
				Icon.gameObject.SetActive(true);
				Icon.Emoji = FFEmojiBase.EMOJI_WHITE_DOVE;
				break;
			case DiplomacyStatusType.FOE:
				Icon.Emoji = FFEmojiBase.EMOJI_CROSSED_SWORDS;
				Icon.gameObject.SetActive(true);
				break;
			default:
				Icon.gameObject.SetActive(false);
				break;
		}

		// Short-circuiting means Alliance.Id is read only when the player is in an alliance. The
		// player's own alliance can never be picked.
		Button.isEnabled = IntendedStatus != status && GameApi.Instance.IsInAlliance && Record.Id != GameApi.Instance.Alliance.Id;
	}

	public void OnClick()
	{
		Picker.AlliancePicked(Record);
	}
}
