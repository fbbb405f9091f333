/*
 * Carries a Start and End pair as longs and hands the message to the static OnEvent subscribers on
 * Execute; with no subscriber, Execute does nothing.
 */
namespace CALTAVIA.Network.Messages {
    public class AllianceRetentionUpdated : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AllianceRetentionUpdated";
            }
        }

        public delegate void EventHandler(AllianceRetentionUpdated data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            /// <summary>
            /// Start and End are passed through unchanged; the code neither compares nor converts
            /// them.
            /// </summary>
            public long Start;
            public long End;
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
