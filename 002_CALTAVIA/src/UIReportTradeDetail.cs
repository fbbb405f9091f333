/*
 * Shows the trade target's name and coordinates; the world number falls back to the current world
 * when the report's WorldId is zero or less.
 */
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIReportTradeDetail : MonoBehaviour {

    public UILabel TargetName;
    public UILabel TargetPosition;
    
    public void SetReport(PlayerReport report) {
        TargetName.text = report.TradeTarget.Name;
        TargetPosition.text = $"X: {report.TradeTarget.X} Y: {report.TradeTarget.Y} S:{(report.WorldId > 0 ? report.WorldId : GameApi.Instance.WorldId)}";
    }
}
