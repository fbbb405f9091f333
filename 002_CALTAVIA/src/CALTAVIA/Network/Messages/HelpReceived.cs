/*
 * Names the sender of received help and, on Execute, forwards the message to the static OnEvent
 * subscribers; without a subscriber Execute has no effect.
 */
namespace CALTAVIA.Network.Messages {
    public class HelpReceived : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "HelpReceived";
            }
        }

        public delegate void EventHandler(HelpReceived data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public string SenderName;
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
