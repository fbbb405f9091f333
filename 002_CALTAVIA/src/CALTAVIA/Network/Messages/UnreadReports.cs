/*
 * Carries a single unread report Count; Execute passes the instance to each subscriber of the
 * static OnEvent and does nothing when the event has no subscribers.
 */
namespace CALTAVIA.Network.Messages
{
    public class UnreadReports : GameEventMessage
    {
        public class EventData
        {
            public int Count;
        }

        public EventData Data;

        public delegate void EventHandler(UnreadReports data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "UnreadReports"; }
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
