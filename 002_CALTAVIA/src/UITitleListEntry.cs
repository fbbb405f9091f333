using UnityEngine;

/// <summary>
/// One title row of UIAssignTitlesView: a title the shown player holds, an empty positive or
/// negative slot, or an available title that can be assigned to the player.
/// </summary>
public class UITitleListEntry : MonoBehaviour {

	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UISprite IconSprite;
	public GameObject AssignButton;

	private string TitleKey;
	private long PlayerId;

	public void Initialize(string titleKey, long playerId, string playerName, bool assigned)
	{
		TitleKey = titleKey;
		PlayerId = playerId;

		// An unknown key shows the key itself.
		var item = GameMetaData.FindItem(titleKey);
		NameLabel.text = item != null ? item.DisplayName : titleKey;
		DescriptionLabel.text = item != null ? item.Description : string.Empty;
		IconSprite.gameObject.SetActive(item != null);
		if (item != null)
		{
			IconSprite.spriteName = item.SpriteName;
		}

		AssignButton.SetActive(!assigned);
	}

	public void Initialize(bool positive)
	{
		TitleKey = null;
		NameLabel.text = GarnetecLocalization.GetFormattedValue(positive ? "ui.titles_empty_positive" : "ui.titles_empty_negative");
		DescriptionLabel.text = string.Empty;
		IconSprite.gameObject.SetActive(false);
		AssignButton.SetActive(false);
	}

	public void OnAssignButtonPressed()
	{
		// The view repopulates through the titles events once the server confirms.
		if (TitleKey != null)
		{
			UIViewManager.Instance.WatchRequest(GameApi.Instance.AssignTitle(PlayerId, TitleKey));
		}
	}
}
