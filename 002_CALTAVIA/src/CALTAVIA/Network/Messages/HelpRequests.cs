/*
 * Carries a Count and an array of Expires values and passes the message to the static OnEvent
 * subscribers on Execute.
 */
namespace CALTAVIA.Network.Messages {
    public class HelpRequests : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "HelpRequests";
            }
        }

        public delegate void EventHandler(HelpRequests data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            /// <summary>
            /// Count is sent separately from Expires, and nothing here ties it to the array's
            /// length.
            /// </summary>
            public int Count;
            public long[] Expires;
        }

        public EventData Data;

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
