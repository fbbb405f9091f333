/*
 * Wraps one PlayerReport with an IsNew flag and passes the instance to every static OnEvent
 * subscriber when Execute runs; with no subscribers the message has no effect.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class ReportAdded : GameEventMessage
    {
        public class EventData
        {
            public PlayerReport Report;
            public bool IsNew;
        }

        public EventData Data;

        public delegate void EventHandler(ReportAdded data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "ReportAdded"; }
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
