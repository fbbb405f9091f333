/*
 * Exposes the timing and availability of presents and the request that claims one. The
 * special-present properties have private setters, so only GameApi code updates them.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using System;

#pragma warning disable 0168

public partial class GameApi : MonoBehaviour
{
    #region Feature Presents
    public int NextPresentSeconds
    {
        get
        {
            // Converts the gap to the next present from milliseconds into whole seconds, rounding
            // halves away from zero and clamping at 0: 2500 gives 3, and a time already past gives
            // 0.
            return Math.Max(0, (int) Math.Round((_PlayerStatus.NextPresent - GetServerTime()) / 1000.0, MidpointRounding.AwayFromZero));
        }
    }

    public event GenericHandler<long> OnNextPresent;

    public event GenericHandler<string[]> OnSpecialPresents;

    public int SpecialPresents
    {
        get;
        private set;
    }
    public string[] SpecialPresentIds
    {
        get;
        private set;
    }
    public long NextSpecialPresents
    {
        get;
        private set;
    }
    public long NextAnniversary
    {
        get;
        private set;
    }

    public bool IsSpecialPresentAvailable(string id)
    {
        // Returns false while no special present ids have been set.
        return (SpecialPresentIds == null) ? false : (Array.IndexOf(SpecialPresentIds, id) >= 0);
    }

    public CALTAVIA.Network.Requests.ClaimPresent ClaimPresent(string key = null)
    {
        return Client.Send(new CALTAVIA.Network.Requests.ClaimPresent(key));
    }

    #endregion
}
