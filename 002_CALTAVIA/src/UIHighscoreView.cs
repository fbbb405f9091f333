/*
 * Shows one of four highscore lists in an NGUI table, chosen by Mode: 0 alliance, 1 player, 2
 * personal, 3 regional. For modes 0, 1 and 3, Update polls the matching HighScoreData, which is
 * fetched lazily and cached. It calls Refresh when an update is forced, when the status is
 * unknown, or when more than 15000 server-time units have passed since that list's last refresh.
 * It then redraws the table only if the data hash changed. Mode 2 has no polled data and is filled
 * by the OnPersonalHighScore event instead, and each Get method sets Mode, the season strip, the
 * panel margin and the tab before drawing.
 */
using System;
using UnityEngine;
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;

public class UIHighscoreView : MonoBehaviour {
	/// <summary>
	/// Time.time after which the season countdown label is next rewritten, so the text is rebuilt
	/// at most every half second.
	/// </summary>
	private float NextSeasonRefresh;
	public GameObject SeasonInfo;
	public UILabel SeasonInfoLabel;
	public UIPanel HighscorePanel;
	public UITable Table;

	public GameObject PlayerEntryPrefab;
	public GameObject AllianceEntryPrefab;

	/// <summary>
	/// Server time of the last Refresh call for each list, which Update compares against the 15000
	/// threshold.
	/// </summary>
	public long LastRefreshPlayer;
	public long LastRefreshAlliance;
	public long LastRefreshRegional;

	public UITabGroup TabGroup;

	/// <summary>
	/// Set by OnViewShow so the next Update refreshes the current list whatever its age; it is
	/// cleared right after that refresh.
	/// </summary>
	private bool ForceUpdate = false;
	/// <summary>
	/// 0 alliance, 1 player, 2 personal, 3 regional; the same number is passed as the tab index to
	/// select.
	/// </summary>
	private int Mode;

	/// <summary>
	/// Absolute top offsets for the panel's anchor; the lower value leaves room for the season info
	/// strip, which is shown only in player mode.
	/// </summary>
	public int HighscorePanelDefaultMarginTop = -149;
	public int HighscorePanelWithSeasonInfoMarginTop = -226;

	// Hashing
	private string PlayerHash = String.Empty;
	/// <summary>
	/// Together with PlayerHash, these hold the DataHash of the list last drawn per mode, so the
	/// redraw in OnHighscoreRefresh happens once per data change rather than every frame.
	/// </summary>
	private string RegionalHash = String.Empty;
	private string AllianceHash = String.Empty;

	private HighScoreData _PlayerData;
	/// <summary>
	/// Fetched from GameApi on first access and kept; later updates call Refresh on this same
	/// cached object.
	/// </summary>
	private HighScoreData PlayerData {
		get {
			if (_PlayerData == null) {
				_PlayerData =  GameApi.Instance.GetHighScore (HighScoreType.player, "all");
			}

			return _PlayerData;
		}
	}

	private HighScoreData _RegionalData;
	/// <summary>
	/// Limited to the GameApi Region as read on first access; the region is not read again
	/// afterwards.
	/// </summary>
	private HighScoreData RegionalData {
		get {
			if (_RegionalData == null) {
				_RegionalData = GameApi.Instance.GetHighScore(HighScoreType.player, GameApi.Instance.Region);
			}

			return _RegionalData;
		}
	}

	private HighScoreData _AllianceData;
	private HighScoreData AllianceData {
		get {
			if (_AllianceData == null) {
				_AllianceData = GameApi.Instance.GetHighScore (HighScoreType.alliance, "all");
			}

			return _AllianceData;
		}
	}

	// Use this for initialization
	void Start () {
		this.Mode = 0;
		GameApi.Instance.OnPersonalHighScore += OnPersonalHighScore;
		// Every reposition of the table snaps the enclosing scroll view back to its start.
		this.Table.onReposition += OnTableReposition;
	}

	void OnDestroy() {
		GameApi.Instance.OnPersonalHighScore -= OnPersonalHighScore;
	}
	
	// Update is called once per frame
	void Update () {
		long now = GameApi.Instance.GetServerTime ();
		
		HighScoreData current = null;
		long lastRefresh = 0L;

		if (this.Mode == 0) {
			current = this.AllianceData;
			lastRefresh = this.LastRefreshAlliance;
		} else if (this.Mode == 1) {
			current = this.PlayerData;
			lastRefresh = this.LastRefreshPlayer;
		} else if (this.Mode == 3) {
			current = this.RegionalData;
			lastRefresh = this.LastRefreshRegional;
		}

		if (current != null) {
			// Example: with lastRefresh 100000, a server time of 115001 gives 15001 and refreshes,
			// but 115000 does not; a list whose status is still unknown refreshes at once.
			if (this.ForceUpdate || current.Status == HighScoreStatus.unknown || (now - lastRefresh > 15000)) {
				current.Refresh ();
				this.ForceUpdate = false;

				if (this.Mode == 0) {
					this.LastRefreshAlliance = now;
				} else if (this.Mode == 1) {
					this.LastRefreshPlayer = now;
				} else if (this.Mode == 3) {
					this.LastRefreshRegional = now;
				}
			}

			// Runs every frame for the polled modes, even without a refresh; the hash comparison
			// inside decides whether anything is redrawn.
			this.OnHighscoreRefresh ();
		}

		// update season end info
		if (Time.time > NextSeasonRefresh && this.Mode == 1) {
			NextSeasonRefresh = Time.time + 0.5f;

			this.SeasonInfoLabel.text = GarnetecLocalization.GetFormattedValue("ui.highscore_season_end", (int)((GameApi.Instance.TitlesPeriodEndTime - GameApi.Instance.GetServerTime()) / 1000));
		}
	}

	private void ClearAll() {
		// clear entries
		this.Table.ClearContent();
	}

	void OnPersonalHighScore(string region, HighScoreRecord[] records) {
		ClearAll ();

		foreach (HighScoreRecord record in records) {
			if (record != null) {
				
				UIHighscoreEntry entry = Table.AddChildPrefab<UIHighscoreEntry> (this.PlayerEntryPrefab);
				entry.Initialize(record);
			}

			this.Table.DelayedReposition();
		}
	}

	/// <summary>
	/// Opening the view always lands on the alliance tab and forces its data to refresh on the next
	/// Update.
	/// </summary>
	private void OnViewShow() {
		this.ForceUpdate = true;
		this.GetAllianceHighscore ();
	}

	/// <summary>
	/// Only the branch for the current Mode can run; the hash is stored before the list is redrawn,
	/// so the same data produces a single redraw.
	/// </summary>
	private void OnHighscoreRefresh() {
		if (AllianceData != null && AllianceData.Records != null && this.Mode == 0 && this.AllianceHash != this.AllianceData.DataHash) {
			DisableLogging.Logger.Log ("Refreshing alliance highscore... length:" + this.AllianceData.Records.Length.ToString ());
			this.AllianceHash = AllianceData.DataHash;
			this.GetAllianceHighscore();
		} else if (this.Mode == 1 && this.PlayerHash != this.PlayerData.DataHash) {
			DisableLogging.Logger.Log ("Refreshing player highscore...");
			this.PlayerHash = PlayerData.DataHash;
			this.GetPlayerHighscore();
		} else if (this.Mode == 3 && this.RegionalHash != this.RegionalData.DataHash) {
			DisableLogging.Logger.Log ("Refreshing regional highscore...");
			this.RegionalHash = RegionalData.DataHash;
			this.GetRegionalHighscore();
		}
	}

	/// <summary>
	/// Personal mode stays cleared until the response to GetPersonalHighScore arrives through
	/// OnPersonalHighScore.
	/// </summary>
	public void GetOwnHighscore() {
		this.SeasonInfo.SetActive(false);
		this.HighscorePanel.topAnchor.absolute = this.HighscorePanelDefaultMarginTop;
		this.HighscorePanel.UpdateAnchors();

		this.Mode = 2;
		this.ClearAll();
		this.TabGroup.SelectTabIndex (2);


		GameApi.Instance.GetPersonalHighScore ();
	}

	public void GetAllianceHighscore() {
		this.SeasonInfo.SetActive(false);
		this.HighscorePanel.topAnchor.absolute = this.HighscorePanelDefaultMarginTop;
		this.HighscorePanel.UpdateAnchors();

		this.Mode = 0;
		ClearAll ();
		this.TabGroup.SelectTabIndex (0);

		// When Records is null, the table is left empty after ClearAll and no reposition is
		// requested.
		if (this.AllianceData.Records != null) {
			foreach (HighScoreRecord record in this.AllianceData.Records) {
				if (record != null) {
					UIHighscoreEntry entry = Table.AddChildPrefab<UIHighscoreEntry> (this.AllianceEntryPrefab);
					entry.Initialize(record);
				}
			}

			this.Table.DelayedReposition();
		}

	}

	public void GetPlayerHighscore() {
		this.SeasonInfo.SetActive(true);
		this.HighscorePanel.topAnchor.absolute = this.HighscorePanelWithSeasonInfoMarginTop;
		this.HighscorePanel.UpdateAnchors();
		
		this.Mode = 1;
		ClearAll ();
		this.TabGroup.SelectTabIndex (1);

		if (this.PlayerData.Records != null) {
			foreach (HighScoreRecord record in this.PlayerData.Records) {
				if (record != null) {
					UIHighscoreEntry entry = Table.AddChildPrefab<UIHighscoreEntry> (this.PlayerEntryPrefab);
					entry.Initialize(record);
				}
			}

			this.Table.DelayedReposition();
		}
	}

	public void GetRegionalHighscore() {
		this.SeasonInfo.SetActive(false);
		this.HighscorePanel.topAnchor.absolute = this.HighscorePanelDefaultMarginTop;
		this.HighscorePanel.UpdateAnchors();

		this.Mode = 3;
		ClearAll ();
		this.TabGroup.SelectTabIndex (3);
		
		if (this.RegionalData.Records != null) {
			foreach (HighScoreRecord record in this.RegionalData.Records) {
				if (record != null) {
					UIHighscoreEntry entry = Table.AddChildPrefab<UIHighscoreEntry> (this.PlayerEntryPrefab);
					entry.Initialize(record);
				}
			}

			this.Table.DelayedReposition();
		}
	}

	private void OnTableReposition() {
		// Walks up from the table to the nearest UIScrollView among its parents.
		UIScrollView scrollView = NGUITools.FindInParents<UIScrollView> (this.Table.gameObject);
		scrollView.ResetPosition ();
	}

	public void ShowSeasonInfo () {
		UIViewManager.Instance.ShowModal ("ui.highscore_season_help", "ui.highscore_season_help_body", true);
	}
}
