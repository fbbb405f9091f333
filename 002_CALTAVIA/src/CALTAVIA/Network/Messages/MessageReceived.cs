/*
 * Carries one notice about a received message, with sender, subject, id and an alliance flag;
 * Execute raises the static OnEvent with this instance, so every subscriber of the class gets
 * every such notice.
 */
namespace CALTAVIA.Network.Messages
{
    public class MessageReceived : GameEventMessage
    {
        public class EventData
        {
            public bool Alliance;
            public string Id;
            public string Sender;
            public string Subject;
        }

        public EventData Data;

        public delegate void EventHandler(MessageReceived data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "MessageReceived"; }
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
