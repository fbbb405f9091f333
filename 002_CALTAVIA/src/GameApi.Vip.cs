/*
 * Derives VIP values from the player status, reporting 0 or inactive when no status exists, and
 * keeps that status current. The StartFeatureVip handlers write each server update into
 * _PlayerStatus and then raise the matching events, so they expect the status to be loaded
 * already.
 */
using System;
using System.Linq;

using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;


using UnityEngine;


using DisableLogging;


public partial class GameApi : MonoBehaviour
{

    /// <summary>
    /// Starts at 90, grows by 10 per streak step and caps at 500: a streak of 5 gives 140, and any
    /// streak of 41 or more gives 500.
    /// </summary>
    public static int VipStreakPoints(int streak) => Math.Min(90 + 10 * streak, 500);

    public int VipLevel { get { return _PlayerStatus == null ? 0 : _PlayerStatus.VipLevel; } }

    public int VipPoints { get { return _PlayerStatus == null ? 0 : _PlayerStatus.VipPoints; } }
    /// <summary>
    /// Adds the table entry for the level below to the current points; for example, level 3 with 50
    /// points gives 50 plus VipPointsTable[2].
    /// </summary>
    public int VipPointsTotal { get { return _PlayerStatus == null ? 0 : _PlayerStatus.VipPoints + VipPointsTable[_PlayerStatus.VipLevel - 1]; } }

    public int VipStreak { get { return _PlayerStatus == null ? 0 : _PlayerStatus.VipStreak; } }
    /// <summary>
    /// Computed for VipStreak + 1, so a streak of 4 shows 140.
    /// </summary>
    public int VipStreakBonus { get { return Math.Min(VipStreakPoints(VipStreak + 1), 500); } }

    public long VipLoginTime { get { return _PlayerStatus == null ? 0 : _PlayerStatus.VipPointsTime; } }
    public long VipActiveTime { get { return _PlayerStatus == null ? 0 : _PlayerStatus.VipActive; } }

    /// <summary>
    /// Compares against server time, so it lapses without any message once VipActive passes.
    /// </summary>
    public bool VipActive { get { return VipActiveTime > GetServerTime(); } }


    public event VipStreakHandler OnVipStreakUpdated;
    public event VipValueHandler OnVipActiveUpdated;


    public DailyLogin DailyLogin()
    {
        return Client.Send(new DailyLogin());
    }

    private void StartFeatureVip()
    {
        VipStreakUpdated.OnEvent += data =>
        {
            _PlayerStatus.VipStreak = data.Data.NewValue;
            if(OnVipStreakUpdated != null)
            {
                OnVipStreakUpdated(_PlayerStatus.VipStreak);
            }
        };

        // Unlike the streak handler, this one also raises the vip property change before its
        // specific event.
        VipActiveUpdated.OnEvent += data =>
        {
            _PlayerStatus.VipActive = data.Data.NewValue;
            if (OnApiPropertyChanged != null)OnApiPropertyChanged(ApiPropertyType.vip);
            if (OnVipActiveUpdated != null)
            {
                OnVipActiveUpdated(_PlayerStatus.VipActive);
            }
        };

        VipTimeUpdated.OnEvent += data =>
        {
            _PlayerStatus.VipPointsTime = data.Data.NewValue;
            if (OnApiPropertyChanged != null) OnApiPropertyChanged(ApiPropertyType.vip);
            if (OnVipTimeUpdated != null)
            {
                OnVipTimeUpdated(_PlayerStatus.VipPointsTime);
            }
        };

        VipPointsUpdated.OnEvent += data =>
        {
            // The level is stored before the vip property-change event, so its listeners see the
            // new level. The points event fires only when the value has changed.
            if (_PlayerStatus.VipLevel != data.Data.NewLevel)
            {
                _PlayerStatus.VipLevel = data.Data.NewLevel;
                if (OnApiPropertyChanged != null) OnApiPropertyChanged(ApiPropertyType.vip);
                if (OnVipLevelUpdated != null)
                {
                    OnVipLevelUpdated(data.Data.NewLevel);
                }
            }

            if (_PlayerStatus.VipPoints != data.Data.NewPoints)
            {
                _PlayerStatus.VipPoints = data.Data.NewPoints;
                if (OnVipPointsUpdated != null)
                {
                    OnVipPointsUpdated(_PlayerStatus.VipPoints);
                }
            }
        };
    }
}
