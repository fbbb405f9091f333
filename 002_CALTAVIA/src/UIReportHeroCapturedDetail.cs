/*
 * Fills a report view for a hero that was either captured or detained. A captured hero shows the
 * bounty and the other-hero layout, and a detained hero shows the detention time and the own-hero
 * layout. Name, level, portrait and wanted stars come from the same info block in both cases.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportHeroCapturedDetail : MonoBehaviour {
    
    public UILabel TitleLabel;
    public UILabel HeroName;
    public UIStarBar StarBar;
    public UISprite HeroImage;
    public UILabel BountyValue;
    public UILabel DetentionTime;
    public UILabel HeroLevelValue;
    public GameObject OwnHeroObject;
    public GameObject OtherHeroObject;

    public void SetReport(PlayerReport report) {

        PlayerReport.HeroCapturedInfo info = null;
        bool detained = false;

        // HeroCaptured is checked first, so it wins when both are present.
        if (report.HeroCaptured != null) {
            info = report.HeroCaptured;
            detained = false;
        } else if (report.HeroDetained != null) {
            info = report.HeroDetained;
            detained = true;
        }

        if (detained) {
            TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_hero_detained");
            // Detention is multiplied by 60 before formatting, so 90 becomes 5400.
            DetentionTime.text = NumberFormatter.Duration(info.Detention * 60);
        } else {
            TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.report_hero_captured");
            BountyValue.text = NumberFormatter.Currency(info.Bounty);
        }
        OwnHeroObject.SetActive(detained);
        OtherHeroObject.SetActive(!detained);
        HeroLevelValue.text = info.Level.ToString();
        // The wanted level out of five becomes the bar fill, so 3 gives 0.6.
        StarBar.Value = (float)info.WantedLevel / 5;
        HeroName.text = info.Name;
        HeroImage.spriteName = UIHeroPortrait.GetSpriteName(info.Portrait);
    }
}
