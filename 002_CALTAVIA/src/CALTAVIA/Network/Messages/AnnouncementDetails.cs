/*
 * Holds a received announcement-details message. Execute hands the whole message, including its
 * Data payload, to every handler subscribed to the static OnEvent, and does nothing when no
 * handler is subscribed.
 */
using CALTAVIA.Network.Objects;
using System;

namespace CALTAVIA.Network.Messages
{
    public class AnnouncementDetails : GameEventMessage
    {
        public override string Key { get { return "AnnouncementDetails"; } }

        public static event EventHandler OnEvent;

        public MessageAnnouncementDetails Data;

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
        public delegate void EventHandler(AnnouncementDetails data);
    }
}
