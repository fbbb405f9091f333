/*
 * Shows a received title, taking its name, description and icon from the item metadata for its
 * key; these are left unchanged if the key is unknown. The optional detail label names the giver
 * only when a player id above zero is present, and is hidden otherwise.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartTitle : MonoBehaviour {

    public UILabel ItemLabel;
    public UILabel DescriptionLabel;

    // optional
    public UILabel DetailLabel;

    public UISprite IconSprite;

    public void SetReport(PlayerReport report) {

        var item = GameMetaData.FindItem(report.TitleReceived.Key);

        if (item != null) {
            ItemLabel.text = item.DisplayName;
            DescriptionLabel.text = item.Description;
            IconSprite.spriteName = item.SpriteName;
        }

        if (DetailLabel != null && report.TitleReceived.PlayerId > 0) {
            DetailLabel.gameObject.SetActive(true);
            DetailLabel.text = GarnetecLocalization.GetFormattedValue("ui.report.titleReceived_from", report.TitleReceived.Name);
        } else if (DetailLabel != null) {
            DetailLabel.gameObject.SetActive(false);
        }
    }
}
