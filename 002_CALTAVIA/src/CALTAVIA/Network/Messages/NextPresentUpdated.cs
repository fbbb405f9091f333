/*
 * Announces a single Timestamp for the next present; Execute passes this instance to every handler
 * on the static OnEvent and does nothing when none is attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class NextPresentUpdated : GameEventMessage
    {
        public class EventData
        {
            public long Timestamp;
        }

        public EventData Data;

        public delegate void EventHandler(NextPresentUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "NextPresentUpdated"; }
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
