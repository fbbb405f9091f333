/*
 * Shows VIP status: streak, active time, time until next login, point bonus, points total, level
 * badges and progress. Each of the five subscribed GameApi events reruns OnViewShow, and a streak
 * update also shows a notification with that streak's points. OnViewShow sends the daily login
 * request whenever VipLoginTime is already past, so any refresh with a past login time sends it.
 * ShowDetails fills a table with one level's modifiers and is called by UIVipButton.
 */
using System;
using DisableLogging;
using UnityEngine;

public class UIVipOverview : MonoBehaviour {
    public UILabel StreakLabel;
    public UILabel VipActiveTime;
    public UILabel VipNextTime;
    public UILabel VipPointBonus;
    public UILabel VipStatus;
    public UILabel VipPointsTotal;
    public GameObject[] LevelLockImages;

    public ProgressbarNonLinear Progressbar;

    public UIView DetailView;
    public UITable DetailTable;
    public GameObject DetailRowPrefab;

    public GameObject ProgressPart;
    public GameObject ProgressPart2;
    public UISprite ProgressBar2;
    public UILabel ProgressLabel2;

    private bool DailyLoginDone;

    // Use this for initialization
    void Start() {
        GameApi.Instance.OnVipPointsUpdated += OnVipPointsUpdated;
        GameApi.Instance.OnVipStreakUpdated += HandleOnVipStreakUpdated;
        GameApi.Instance.OnVipActiveUpdated += HandleOnVipActiveUpdated;
        GameApi.Instance.OnVipTimeUpdated += HandleOnVipTimeUpdated;
        GameApi.Instance.OnApiPropertyChanged += HandleOnApiPropertyChanged;
    }

    void OnDestroy() {
        GameApi.Instance.OnVipPointsUpdated -= OnVipPointsUpdated;
        GameApi.Instance.OnVipStreakUpdated -= HandleOnVipStreakUpdated;
        GameApi.Instance.OnVipActiveUpdated -= HandleOnVipActiveUpdated;
        GameApi.Instance.OnVipTimeUpdated -= HandleOnVipTimeUpdated;
        GameApi.Instance.OnApiPropertyChanged -= HandleOnApiPropertyChanged;
    }

    void OnVipPointsUpdated(int value) {
        OnViewShow();
    }

    void HandleOnApiPropertyChanged(GameApi.ApiPropertyType propertyType) {
        OnViewShow();
    }

    void HandleOnVipTimeUpdated(long timeStamp) {
        OnViewShow();
    }

    void HandleOnVipActiveUpdated(long timeStamp) {
        OnViewShow();
    }

    void HandleOnVipStreakUpdated(int value) {
        OnViewShow();
        UIViewManager.Instance.ShowNotification(
            GarnetecLocalization.GetFormattedValue("ui.vip_daily_login_success",
                GameApi.VipStreakPoints(value)));
    }

    private void OnViewShow() {
        int VipLevel = GameApi.Instance.VipLevel;
        long currentServerTime = GameApi.Instance.GetServerTime();
        // Login is due once VipLoginTime is behind server time; the request is started and not
        // awaited, so the labels below show values from before its answer.
        if (GameApi.Instance.VipLoginTime < currentServerTime) {
            Logger.Log("Doing daily login...");
            var vipStreakBonus = GameApi.Instance.VipStreakBonus;
            GameApi.Instance.DailyLogin()
                   .watch();
            DailyLoginDone = true;
        }

        StreakLabel.text = GameApi.Instance.VipStreak.ToString();

        if (GameApi.Instance.VipActive) {
            string ps = GarnetecLocalization.GetFormattedValue("ui.vip_status_active");
            VipStatus.text = VipActiveTime.text = ps;
            VipActiveTime.text = NumberFormatter.DurationByEndTime(GameApi.Instance.VipActiveTime);
        } else {
            VipActiveTime.text = "-/-";
            VipStatus.text = GarnetecLocalization.GetFormattedValue("ui.vip_time_notactive");
        }

        VipNextTime.text = NumberFormatter.DurationByEndTime(GameApi.Instance.VipLoginTime);
        VipPointBonus.text = NumberFormatter.Number(GameApi.Instance.VipStreakBonus);
        Progressbar.Value = GameApi.Instance.VipPointsTotal;
        // The shown total is capped at VipPointsTable[9]; points beyond it appear in the second
        // progress part.
        VipPointsTotal.text = NumberFormatter.Number(Math.Min(GameApi.Instance.VipPointsTotal, GameApi.VipPointsTable[9]));
        // Expects ten lock images: all are reset to "N_off", then the first VipLevel get "N", so
        // level 3 gives "1", "2", "3", then "4_off" up to "10_off".
        for (int i = 0; i < 10; ++i) {
            var lockImg = LevelLockImages[i].GetComponent<UISprite>();
            lockImg.spriteName = (i + 1) + "_off";
        }

        for (int i = 0; i < VipLevel; ++i) {
            var lockImg = LevelLockImages[i].GetComponent<UISprite>();
            lockImg.spriteName = (i + 1).ToString();
        }

        ProgressPart.SetActive(VipLevel < 10);
        ProgressPart2.SetActive(VipLevel >= 10);
        // At level 10 or more the second bar shows points past table[9] out of the gap to
        // table[10]; with table values 1000 and 1500 and 1200 points, fill is 0.4 and the label
        // reads 200 / 500.
        if (VipLevel >= 10) {
            int diff = GameApi.Instance.VipPointsTotal - GameApi.VipPointsTable[9];
            int needed = GameApi.VipPointsTable[10] - GameApi.VipPointsTable[9];
            ProgressBar2.fillAmount = (float)diff / (float)needed;
            ProgressLabel2.text = NumberFormatter.Number(diff) + " / " + NumberFormatter.Number(needed);
        }
    }

    /// <summary>
    /// Rebuilds the table with one UIModifierWidget per modifier of the given level, then shows the
    /// detail view.
    /// </summary>
    public void ShowDetails(int level) {
        DetailTable.ClearContent();
        VipLevelDefinition vipLevel = GameMetaData.VipLevels.GetLevel(level);
        foreach (var vipLevelModifierEntry in vipLevel.Modifiers) {
            DetailTable.AddChildPrefab<UIModifierWidget>(DetailRowPrefab)
                       .ActiveModifier = vipLevelModifierEntry;
        }

        DetailView.Show(false);
    }


    public void ShowInfo() {
        UIViewManager.Instance.ShowModal("ui.vip_info_button", "ui.vip_info", true);
    }
}
