/*
 * Shows blackmailing history in one of three modes: incoming deposits, outgoing deposits (each
 * with the alliance's deals) or paged withdrawals. Init records the mode, clears the table and
 * sends watched requests. Static network events deliver the replies into LogData, Relations or
 * WithdrawData. Each request's finish handler renders only when every request in PendingRequests
 * has finished, and rendering reads whatever those fields hold at that moment. Cancelling a
 * relation runs Init again to reload the view.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public class UIBlackmailingLogs : MonoBehaviour {
    public enum ModeType {
        INCOMING,
        OUTGOING,
        WITHDRAW
    }

    /// <summary>
    /// Decides which deposit log replies are accepted and which renderer runs. Only Init sets it.
    /// </summary>
    private ModeType Mode;

    public Color Positive;
    public Color Negative;

    public UILabel Title;
    public UITable Table;
    public UIScrollView ScrollView;

    public GameObject HeaderPrefab;
    public GameObject DealPrefab;
    public GameObject LogPrefab;
    public GameObject MorePrefab;

    /// <summary>
    /// The 'load more' row that RenderWithdraw adds while HasMore is set. It is destroyed before
    /// each withdraw re-render.
    /// </summary>
    private GameObject MoreInstance;

    /// <summary>
    /// Requests sent by the latest Init or LoadMore. OnRequestFinished renders once all of them
    /// report Finished.
    /// </summary>
    private List<AbstractRequest> PendingRequests;

    private BlackmailingLogRecord[] LogData;
    private List<BlackmailingLogRecord> WithdrawData;
    private BlackmailingRelation[] Relations;

    /// <summary>
    /// Each withdraw log event sets this: true if the page had records, false if it was empty. The
    /// more row therefore disappears only after an empty page comes back.
    /// </summary>
    private bool HasMore;


    void Start() {
        Table.onReposition += ScrollView.ResetPosition;

        // These are static events, so the unsubscribes in OnDestroy are what stop a destroyed view
        // from still receiving them.
        BlackmailingDepositLog.OnEvent += OnBlackmailingDepositLog;
        BlackmailingWithdrawLog.OnEvent += OnBlackmailingWithdrawLog;
        BlackmailingRelations.OnEvent += OnBlackmailingRelations;
    }

    void OnDestroy() {
        BlackmailingDepositLog.OnEvent -= OnBlackmailingDepositLog;
        BlackmailingWithdrawLog.OnEvent -= OnBlackmailingWithdrawLog;
        BlackmailingRelations.OnEvent -= OnBlackmailingRelations;
    }


    public void Init(ModeType mode) {
        Mode = mode;
        Table.ClearContent();
        if (PendingRequests == null) PendingRequests = new List<AbstractRequest>();
        // Clearing means only this call's requests are counted. A request from an earlier Init
        // that finishes later still calls OnRequestFinished, which then checks this new list.
        PendingRequests.Clear();

        if (Mode == ModeType.WITHDRAW) {
            Title.text = GarnetecLocalization.GetFormattedValue("ui.blkml.withdrawals_title");

            // Starts a new list. OnBlackmailingWithdrawLog appends each later page from LoadMore
            // to it.
            WithdrawData = new List<BlackmailingLogRecord>();
            // The first page starts from 0. LoadMore passes the D[0] of the last record received
            // instead.
            var req = GameApi.Instance.BlackmailingGetWithdrawLog(0, 2).watch();
            PendingRequests.Add(req);
            req.OnFinished += OnRequestFinished;
        } else {
            Title.text = GarnetecLocalization.GetFormattedValue((Mode == ModeType.INCOMING) ? "ui.blkml.incoming_title" : "ui.blkml.outgoing_title");

            // Cleared so one direction's data is never rendered in the other mode. For
            // non-leaders, Relations stays null and the deals section is skipped.
            LogData = null;
            Relations = null;
            // request log
            var req = GameApi.Instance.BlackmailingGetDepositLog(Mode == ModeType.INCOMING).watch();
            PendingRequests.Add(req);
            req.OnFinished += OnRequestFinished;
            // request relations
            if (GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER) {
                req = GameApi.Instance.BlackmailingGetRelations(GameApi.Instance.Alliance.Id, Mode == ModeType.OUTGOING, Mode == ModeType.INCOMING).watch();
                PendingRequests.Add(req);
                req.OnFinished += OnRequestFinished;
            }
        }

    }

    private void OnRequestFinished(bool success) {
        // Counts the requests still unfinished. For example, with a log request and a relations
        // request, the first completion leaves 1 pending and nothing renders. The second leaves 0
        // and triggers the render.
        int pending = PendingRequests.Count;
        foreach (var req in PendingRequests) {
            if (req.Finished) pending--;
        }

        if (pending == 0) {
            if (Mode == ModeType.WITHDRAW) {
                RenderWithdraw();
            }
            else {
                RenderDeposit();
            }
        }
    }

    private void OnBlackmailingDepositLog(BlackmailingDepositLog data) {
        // Keeps only the log for the current direction and ignores replies for the other one.
        if (data.Data.Incoming == (Mode == ModeType.INCOMING)) {
            LogData = data.Data.Log;
            // Sorts ascending by D[0], then by I, so RenderDeposit can group consecutive records
            // under one header per D[0] value and stop at the first value above 2.
            Array.Sort(LogData, (a, b) => {
                var diff = a.D[0] - b.D[0];
                if (diff != 0) return Math.Sign(diff);
                return Math.Sign(a.I - b.I);
            });
        }
    }

    private void OnBlackmailingWithdrawLog(BlackmailingWithdrawLog data) {
        // Each non-empty page is appended. An empty page only clears HasMore.
        if (data.Data.Length > 0) {
            WithdrawData.AddRange(data.Data);
            HasMore = true;
        } else {
            HasMore = false;
        }
    }

    private void OnBlackmailingRelations(BlackmailingRelations data) {
        Relations = data.Data;
    }


    /// <summary>
    /// Cancels or rejects a relation through BlackmailingAcceptCancel(false, id). If the id is
    /// found in Relations, a confirmation modal naming its label and tax is shown first. Otherwise
    /// the request is sent at once. When the request finishes, whether or not it succeeded, Init
    /// reloads the current mode.
    /// </summary>
    public void CancelRelation(string id, bool incoming, bool accepted) {
        Action<bool> act = (ok) => {
            if (ok) {
                GameApi.Instance.BlackmailingAcceptCancel(false, id).watch().OnFinished += (success) => {
                    if (success) {
                        // Incoming relations get the reject message, and outgoing ones get the
                        // cancel message.
                        UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue(!incoming ? "ui.blkml.cancel_confirm" :"ui.blkml.reject_confirm"));
                    }
                    Init(Mode);
                };
            }
        };

        var rel = Array.Find(Relations, r => r.Id == id);
        if (rel == null) {
            act(true);
        }
        else {
            UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.blkml.confirm_cancel_title"), 
                GarnetecLocalization.GetFormattedValue("ui.blkml.confirm_cancel_body", rel.Label, rel.Tax), act, false);
        }   
    }

    /// <summary>
    /// Requests the next withdraw page. It passes the D[0] of the last record received as the after
    /// value, or 0 if there is none. Init must have run in WITHDRAW mode first, because that is
    /// where WithdrawData is created. When the request finishes, the whole list is rendered again
    /// with the new page appended.
    /// </summary>
    public void LoadMore() {
        PendingRequests.Clear();
        long after = 0;
        if (WithdrawData.Count > 0) {
            after = WithdrawData[WithdrawData.Count - 1].D[0];
        }
        var req = GameApi.Instance.BlackmailingGetWithdrawLog(after, 2).watch();
        PendingRequests.Add(req);
        req.OnFinished += OnRequestFinished;
    }


    // Rendering =======

    private void RenderWithdraw() {
        // The old more row is destroyed explicitly before the table is rebuilt from the full
        // WithdrawData.
        if (MoreInstance != null) {
            NGUITools.Destroy(MoreInstance);
            MoreInstance = null;
        }

        Table.ClearContent();

        foreach(var r in WithdrawData) {
            var entry = NGUITools.AddChild(Table.gameObject, LogPrefab).GetComponent<UIResourcesContainerWidget>();
            // The elapsed time since the record is divided by 1000 before being formatted as an
            // approximate duration. For example, a difference of 90000 becomes 90.
            var screenshotDate = GameApi.Instance.GetServerTime() - r.D[0];
            var time = (int)(screenshotDate / 1000);
            entry.Title.text = r.L;
            entry.Extra.text = NumberFormatter.DurationApprox(time);
            entry.Color = Negative;
            entry.SetNegativeValues(r.R);
        }

        if (HasMore) {
            MoreInstance = NGUITools.AddChild(Table.gameObject, MorePrefab);
        }

        Table.Reposition();
    }

    private void RenderDeposit() {
        // The deals section (one header, then one entry per relation) appears only when relations
        // were loaded.
        if (Relations != null) {
            var header = NGUITools.AddChild(Table.gameObject, HeaderPrefab).GetComponent<UILabel>();
            header.text = GarnetecLocalization.GetFormattedValue("ui.blkml.deals");
            foreach (var r in Relations) {
                NGUITools.AddChild(Table.gameObject, DealPrefab).GetComponent<UIBlackmailingDealEntry>().Init(r);
            }
        }

        if (LogData != null) {
            // Walks the sorted log and adds a localized header whenever D[0] changes. For example,
            // D[0] values 0, 0, 1 give a header for 0 with two entries and a header for 1 with one
            // entry.
            long currentWeek = -1;
            foreach (var r in LogData) {
                // Records with D[0] above 2 are not shown. Because the log is sorted ascending,
                // the first such record ends the loop.
                if (r.D[0] > 2) {
                    break;
                }
                if (r.D[0] != currentWeek) {
                    var header = NGUITools.AddChild(Table.gameObject, HeaderPrefab).GetComponent<UILabel>();
                    header.text = GarnetecLocalization.GetFormattedValue("ui.blkml.log_week_" + r.D[0]);
                    currentWeek = r.D[0];
                }
                var entry = NGUITools.AddChild(Table.gameObject, LogPrefab).GetComponent<UIResourcesContainerWidget>();
                entry.Title.text = r.L;
                entry.Extra.text = string.Empty;
                // Incoming records show positive values in the positive color. Outgoing records
                // show negative values in the negative color.
                if (Mode == ModeType.INCOMING) {
                    entry.Color = Positive;
                    entry.SetValues(r.R);
                } else {
                    entry.Color = Negative;
                    entry.SetNegativeValues(r.R);
                }
            }
        }

        Table.Reposition();
    }
}
