/*
 * Delivers two unread counters, a general Count and a separate AllianceCount, to subscribers of
 * the static OnEvent; Execute passes this instance and does nothing when no handler is attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class MessageUnreadCount : GameEventMessage
    {
        public class EventData
        {
            public int Count;
            public int AllianceCount;
        }

        public EventData Data;

        public delegate void EventHandler(MessageUnreadCount data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "MessageUnreadCount"; }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
