/*
 * Summarizes the alliance's blackmailing: incoming and outgoing resource totals from stats events,
 * the current funds, the tax and a capacity label. Leader-only controls are shown only to leaders
 * and co-leaders. OnEnable refreshes funds, tax and roles and requests fresh stats, and the reply
 * arrives through the static BlackmailingStats event. The Show methods either toggle the shared
 * details view and set its mode, or toggle the withdraw funds view.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIBlackmailingWidget : MonoBehaviour {
    public int Days;
    public int RssLimit;

    public UILabel IncomingLabel;
    public UILabel OutgoingLabel;
    public UILabel TaxLabel;
    public UILabel CapacityLabel;

    public UIResourcesContainerWidget IncomingResources;
    public UIResourcesContainerWidget OutgoingResources;
    public UIResourcesContainerWidget Funds;

    public UIBlackmailingLogs DetailsView;
    public UIAllianceWithdrawFunds FundsView;

    public GameObject[] IfLeaderOrCoLeader;

    void Start() {
        // Five zero values, so the totals show something before the first stats reply arrives.
        IncomingResources.SetValues(new int[5]);
        OutgoingResources.SetValues(new int[5]);
        BlackmailingStats.OnEvent += OnStats;
        GameApi.Instance.OnBlackmailingFundsUpdated += Funds_SetValues;
        GameApi.Instance.OnBlackmailingTaxUpdated += UpdateTax;
        GameApi.Instance.OnAllianceStatusChange += OnAllianceStatusChange;

        IncomingLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.label_incoming", Days);
        OutgoingLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.label_outgoing", Days);
        CapacityLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.label_capacity", RssLimit);
    }

    private void OnAllianceStatusChange(AllianceStatus alliance) {
        CheckRoles();
    }

    void OnEnable() {
        DisableLogging.Logger.Log("UIBlackmailingWidget enabled");
        Funds.SetValues(GameApi.Instance.BlackmailingFunds);
        GameApi.Instance.BlackmailingGetStats();
        // The tax label is left unchanged when there is no alliance.
        if (GameApi.Instance.Alliance != null)
            TaxLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.label_tax", GameApi.Instance.Alliance.Tax);
        CheckRoles();
    }

    void OnDisable() {
        DisableLogging.Logger.Log("UIBlackmailingWidget disabled");
    }

    void OnDestroy() {
        BlackmailingStats.OnEvent -= OnStats;
        GameApi.Instance.OnBlackmailingFundsUpdated -= Funds_SetValues;
        GameApi.Instance.OnBlackmailingTaxUpdated -= UpdateTax;
        GameApi.Instance.OnAllianceStatusChange -= OnAllianceStatusChange;
    }


    private void CheckRoles() {
        // True only with an alliance and a LEADER or CO_LEADER role. Every listed object is
        // toggled to match, so ordinary members and players without an alliance see none of them.
        bool enabled = GameApi.Instance.Alliance != null && (GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER || GameApi.Instance.Alliance.Role == AllianceRoleType.CO_LEADER);
        foreach (var go in IfLeaderOrCoLeader) {
            go.SetActive(enabled);
        }
    }


    private void OnStats(BlackmailingStats data) {
        IncomingResources.SetValues(data.Data.In.Rss);
        // Outgoing totals use the negative display.
        OutgoingResources.SetNegativeValues(data.Data.Out.Rss);
    }


    private void Funds_SetValues(long[] values) {
        Funds.SetValues(values);
    }

    private void UpdateTax(int tax) {
        // Reads the tax from the alliance status rather than from the event's argument.
        TaxLabel.text = GarnetecLocalization.GetFormattedValue("ui.blkml.label_tax", GameApi.Instance.Alliance.Tax);
    }



    public void ShowIncomingDetails() {
        // Init runs after every toggle, so the log view clears and requests data for the chosen
        // mode even when the toggle closes it.
        DetailsView.GetComponent<UIView>().Toggle();
        DetailsView.Init(UIBlackmailingLogs.ModeType.INCOMING);
    }

    public void ShowOutgoingDetails() {
        DetailsView.GetComponent<UIView>().Toggle();
        DetailsView.Init(UIBlackmailingLogs.ModeType.OUTGOING);
    }

    public void ShowWithdrawDetails() {
        DetailsView.GetComponent<UIView>().Toggle();
        DetailsView.Init(UIBlackmailingLogs.ModeType.WITHDRAW);
    }

    public void ShowWithdraw() {
        FundsView.GetComponent<UIView>().Toggle();
    }
}
