/*
 * Server event "ForeignReport" wrapping one PlayerReport in Data.Report. Like the other event
 * messages, Execute passes the parsed message to each handler on the static OnEvent, if there is
 * one.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class ForeignReport : GameEventMessage
    {
        public class EventData
        {
            public PlayerReport Report;
        }

        public EventData Data;

        public delegate void EventHandler(ForeignReport data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "ForeignReport"; }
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
