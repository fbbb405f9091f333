/*
 * Tracks which alliance members are online from the join and leave pushes of the alliance chat
 * channel. Their ids are held in MemberOnlineStateCache, and OnOnlineStateChanged is raised only
 * when the set really changes. The local player always counts as online. Leaving the alliance
 * reports every cached member offline, while a re-login clears the set without raising any events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network.Objects;

public partial class GameApi : MonoBehaviour
{
    public bool GetOnlineState(long id)
    {
        if (id == PlayerId)
        {
            return true;
        }

        return MemberOnlineStateCache.Contains(id);
    }
    public event OnlineStateChangeHandler OnOnlineStateChanged;

    private void StartFeatureOnlineStatus()
    {
        MemberOnlineStateCache = new HashSet<long>();

        OnReLogin += delegate()
        {
            MemberOnlineStateCache.Clear();
        };

        CALTAVIA.Network.Messages.ChatChannelJoined.OnEvent += delegate(CALTAVIA.Network.Messages.ChatChannelJoined data)
        {
            // HashSet.Add returns false for an id that is already present, so a duplicate join
            // raises no second event; other channels are ignored.
            if (data.Data.Channel == "alliance" && MemberOnlineStateCache.Add(data.Data.Member.Id))
            {
                if (OnOnlineStateChanged != null)
                {
                    OnOnlineStateChanged(data.Data.Member, true);
                }
            }
        };

        CALTAVIA.Network.Messages.ChatChannelLeft.OnEvent += delegate(CALTAVIA.Network.Messages.ChatChannelLeft data)
        {
            if (data.Data.Channel == "alliance" && MemberOnlineStateCache.Remove(data.Data.Member.Id))
            {
                if (OnOnlineStateChanged != null)
                {
                    OnOnlineStateChanged(data.Data.Member, false);
                }
            }
        };

        CALTAVIA.Network.Messages.AllianceLeft.OnEvent += delegate(CALTAVIA.Network.Messages.AllianceLeft data)
        {
            if (OnOnlineStateChanged != null)
            {
                // Copies the ids before clearing, so handlers called in the loop already see an
                // empty cache; each handler gets a ChatMember with only Id set.
                var cache = new List<long>(MemberOnlineStateCache);
                MemberOnlineStateCache.Clear();

                foreach (var id in cache)
                {
                    OnOnlineStateChanged(new ChatMember() { Id = id }, false);
                }
            }
            else
            {
                MemberOnlineStateCache.Clear();
            }
        };
    }
}
