/*
 * Reports a help counter moving from OldValue to NewValue at Timestamp. It passes the message to
 * the static OnEvent subscribers on Execute and skips the call when none is registered.
 */
namespace CALTAVIA.Network.Messages {
    public class HelpCount : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "HelpCount";
            }
        }

        public delegate void EventHandler(HelpCount data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public int NewValue;
            public int OldValue;
            public long Timestamp;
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
