/*
 * Keeps the client's local picture of junkyards, mail, the blacklist and announcements in step
 * with server pushes, and wraps the mail-related requests. The StartFeature methods subscribe
 * handlers to the static OnEvent hooks on the network message classes. Each handler first updates
 * shared state (Junkyards, _Blacklist, the unread counters, Announcements) and then raises the
 * matching GameApi event, so listeners read values that are already updated. Request methods hand
 * a new request object to Client.Send and return it, and the send methods attach a completion
 * callback that raises OnMessageSent only on success. Pushes that arrive before a StartFeature
 * method has run find no handler here and change nothing.
 */
using System;
using System.Collections.Generic;

public partial class GameApi
{
    private void StartFeatureJunkyards()
    {
        // Starts as an empty array so readers see no junkyards, rather than null, until the first
        // Junkyards push.
        Junkyards = new CALTAVIA.Network.Objects.Junkyard[0];

        CALTAVIA.Network.Messages.Junkyards.OnEvent += delegate(CALTAVIA.Network.Messages.Junkyards data)
        {
            // Each push replaces the whole list, and the received array is then sorted in place.
            Junkyards = data.Data;
            // Orders by Y, then by X, so entries read row by row: (X=5,Y=1) comes before
            // (X=2,Y=3), and (X=1,Y=3) comes before (X=2,Y=3).
            Array.Sort(Junkyards, delegate(CALTAVIA.Network.Objects.Junkyard a, CALTAVIA.Network.Objects.Junkyard b)
            {
                int d = a.Y - b.Y;

                if (d == 0)
                {
                    d = a.X - b.X;
                }

                return d;
            });
        };

        CALTAVIA.Network.Messages.JunkyardLevelUpdated.OnEvent += delegate(CALTAVIA.Network.Messages.JunkyardLevelUpdated data)
        {
            // Changes the matching junkyard object in place, so the array and its order stay as
            // they are; an id that is not in the list is ignored.
            foreach (var j in Junkyards)
            {
                if (j.Id == data.Data.Id && j.Level != data.Data.Level)
                {
                    j.Level = data.Data.Level;
                    break;
                }
            }
        };
    }

    #region API
    public CALTAVIA.Network.Requests.GetMessageHeaders GetMessageHeaders()
    {
        return Client.Send(new CALTAVIA.Network.Requests.GetMessageHeaders(null));
    }
    public CALTAVIA.Network.Requests.GetMessageBodies GetMessageBodies(string headerId, bool acknowledge = false)
    {
        var request = Client.Send(new CALTAVIA.Network.Requests.GetMessageBodies(headerId, acknowledge));
        request.watch();
        return request;
    }
    public CALTAVIA.Network.Requests.AddToBlacklist AddToBlacklist(long playerId, string playerName)
    {
        return Client.Send(new CALTAVIA.Network.Requests.AddToBlacklist(playerId, playerName));
    }
    public CALTAVIA.Network.Requests.RemoveFromBlacklist RemoveFromBlacklist(long playerId)
    {
        return Client.Send(new CALTAVIA.Network.Requests.RemoveFromBlacklist(playerId));
    }
    public CALTAVIA.Network.Requests.SendMessageToPlayer SendMessageToPlayer(long playerId, string subject, string body)
    {
        var fr = Client.Send(new CALTAVIA.Network.Requests.SendMessageToPlayer(playerId, subject, body));
        // OnMessageSent fires only when the request finishes with success. Player messages and
        // replies pass 0 and alliance messages pass 1, so one handler can tell them apart.
        fr.watch().OnFinished += delegate(bool success)
        {
            if (success && OnMessageSent != null)
            {
                OnMessageSent(0);
            }
        };
        return fr;
    }
    public CALTAVIA.Network.Requests.SendMessageToPlayer ReplyToMessage(string headerId, string body)
    {
        // Uses the same request type as SendMessageToPlayer, built from the header being answered
        // instead of a player id and subject.
        var fr = Client.Send(new CALTAVIA.Network.Requests.SendMessageToPlayer(headerId, body));
        fr.watch().OnFinished += delegate(bool success)
        {
            if (success && OnMessageSent != null)
            {
                OnMessageSent(0);
            }
        };
        return fr;
    }
    public CALTAVIA.Network.Requests.SendMessageToAlliance SendMessageToAlliance(string subject, string body, bool toLeaders)
    {
        var fr = Client.Send(new CALTAVIA.Network.Requests.SendMessageToAlliance(subject, body, toLeaders));
        fr.watch().OnFinished += delegate(bool success)
        {
            if (success && OnMessageSent != null)
            {
                OnMessageSent(1);
            }
        };
        return fr;
    }
    public CALTAVIA.Network.Requests.AcknowledgeMessages AcknowledgeMessages(List<string> headerIds)
    {
        // Copies the list into an array for the request, so a null list throws
        // NullReferenceException here.
        return Client.Send(new CALTAVIA.Network.Requests.AcknowledgeMessages(headerIds.ToArray()));
    }
    public CALTAVIA.Network.Requests.AcknowledgeMessages AcknowledgeMessages(string[] headerIds)
    {
        return Client.Send(new CALTAVIA.Network.Requests.AcknowledgeMessages(headerIds));
    }
    public CALTAVIA.Network.Requests.AcknowledgeAnnouncement AcknowledgeAnnouncement(long announcementId)
    {
        return Client.Send(new CALTAVIA.Network.Requests.AcknowledgeAnnouncement(announcementId));
    }
    public event BlacklistUpdateHandler OnBlacklistUpdated;
    public event UnreadMessagesHandler OnUnreadMessages;
    public event MessagesCountHandler OnMessageSent;

    public event MessageReceivedHandler OnMessageReceived;
    public event MessageUpdatedHandler OnMessageUpdated;
    public event MessageHeaderHandle OnMessageHeader;
    public event MessageBodyHandler OnMessageBody;

    public event MessageAnnouncementHandler OnAnnouncement;
    #endregion

    #region Internals

    /// <summary>
    /// Looks up the player id in the map filled by the Blacklist push handler, so any id not yet
    /// received returns false.
    /// </summary>
    public bool IsBlacklisted(long playerId)
    {
        return _Blacklist.ContainsKey(playerId);
    }
    /// <summary>
    /// Returns the live dictionary, not a copy, so callers see later pushes, and any change they
    /// make also affects IsBlacklisted.
    /// </summary>
    public Dictionary<long, CALTAVIA.Network.Messages.Blacklist.BlockedMetaData> Blacklist
    {
        get
        {
            return _Blacklist;
        }
    }
    /// <summary>
    /// Set only by the unread-count and message-received handlers below.
    /// </summary>
    public int UnreadMessages
    {
        get;
        private set;
    }
    public int UnreadAllianceMessages
    {
        get;
        private set;
    }

    private void StartFeatureMessaging()
    {
        // Collects every pushed announcement until the next re-login clears the list.
        Announcements = new List<CALTAVIA.Network.Objects.MessageAnnouncement>();

        CALTAVIA.Network.Messages.Blacklist.OnEvent += delegate(CALTAVIA.Network.Messages.Blacklist data)
        {
            // A push that is not an update is a full snapshot, so old entries are dropped first;
            // an update push merges into the existing map.
            if (!data.Data.Update)
            {
                _Blacklist.Clear();
            }

            // Ids and Meta are matched by index, and when Meta is null or shorter, the remaining
            // ids get a placeholder entry. With 3 ids and 2 meta entries, ids 0 and 1 get their
            // meta and id 2 gets Date 0 and Name "???". A repeated id keeps the value written
            // last, which is the lower index because the loop runs backwards.
            for (int i = data.Data.Ids.Length - 1; i >= 0; --i)
            {
                if (data.Data.Meta != null && data.Data.Meta.Length > i)
                {
                    _Blacklist[data.Data.Ids[i]] = data.Data.Meta[i];
                }
                else
                {
                    _Blacklist[data.Data.Ids[i]] = new CALTAVIA.Network.Messages.Blacklist.BlockedMetaData()
                    {
                        Date = 0,
                        Name = "???"
                    };
                }
            }

            // Raised once per push, after the whole map has been rebuilt.
            if (OnBlacklistUpdated != null)
            {
                OnBlacklistUpdated();
            }
        };
        CALTAVIA.Network.Messages.MessageUnreadCount.OnEvent += delegate(CALTAVIA.Network.Messages.MessageUnreadCount data)
        {
            // The event fires only when either counter actually changes, so repeated identical
            // counts stay silent.
            if (UnreadMessages != data.Data.Count || UnreadAllianceMessages != data.Data.AllianceCount)
            {
                UnreadMessages = data.Data.Count;
                UnreadAllianceMessages = data.Data.AllianceCount;

                if (OnUnreadMessages != null)
                {
                    OnUnreadMessages(UnreadMessages, UnreadAllianceMessages);
                }
            }
        };
        CALTAVIA.Network.Messages.MessageReceived.OnEvent += delegate(CALTAVIA.Network.Messages.MessageReceived data)
        {
            // Counters are raised locally for each received message and the event always fires; a
            // later unread-count push overwrites them with the server's numbers.
            if (data.Data.Alliance)
            {
                ++UnreadAllianceMessages;
            }
            else
            {
                ++UnreadMessages;
            }

            if (OnUnreadMessages != null)
            {
                OnUnreadMessages(UnreadMessages, UnreadAllianceMessages);
            }

            if (OnMessageReceived != null)
            {
                OnMessageReceived(data.Data.Id, data.Data.Sender, data.Data.Subject);
            }
        };

        CALTAVIA.Network.Messages.MessageUpdated.OnEvent += delegate(CALTAVIA.Network.Messages.MessageUpdated data)
        {
            if (OnMessageUpdated != null)
            {
                OnMessageUpdated(data.Data.Id, data.Data.Read, data.Data.Replied);
            }
        };
        CALTAVIA.Network.Messages.MessageHeader.OnEvent += delegate(CALTAVIA.Network.Messages.MessageHeader data)
        {
            if (OnMessageHeader != null)
            {
                OnMessageHeader(data.Data.Header);
            }
        };
        CALTAVIA.Network.Messages.MessageBody.OnEvent += delegate(CALTAVIA.Network.Messages.MessageBody data)
        {
            if (OnMessageBody != null)
            {
                OnMessageBody(data.Data.Body, data.Data.Id);
            }
        };

        CALTAVIA.Network.Messages.Announcement.OnEvent += delegate(CALTAVIA.Network.Messages.Announcement data)
        {
            Announcements.Add(data.Data);

            if (OnAnnouncement != null)
            {
                OnAnnouncement(data.Data);
            }
        };

        // Only announcements are dropped on re-login; this handler leaves the blacklist and unread
        // counters as they are.
        OnReLogin += delegate()
        {
            Announcements.Clear();
        };
    }
    #endregion
}
