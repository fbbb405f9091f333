/*
 * Shows the remaining health as a bar fill and as a percentage, so 0.35 gives a 0.35 fill and the
 * number 35 followed by %.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportPartPveHealth : MonoBehaviour {
    public UILabel HealthLeftLabel;
    public UISprite HealthLeftBar;


    public void SetReport(PlayerReport report) {
        HealthLeftBar.fillAmount = report.HealthRemaining;
        HealthLeftLabel.text = (NumberFormatter.Number((double)(report.HealthRemaining * 100)) + "%");
    }
}
