/*
 * Signals leaving an alliance with an empty payload. Execute passes the message itself to the
 * static OnEvent subscribers, so handlers react to the event's arrival rather than to any data.
 */
namespace CALTAVIA.Network.Messages {
    public class AllianceLeft : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AllianceLeft";
            }
        }

        public delegate void EventHandler(AllianceLeft data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public EventData() {}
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
