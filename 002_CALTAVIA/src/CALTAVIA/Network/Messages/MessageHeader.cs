/*
 * Server event "MessageHeader" wrapping one Objects.MessageHeader, which is written in full
 * because this class shares its name. Execute passes the message to any static OnEvent handlers.
 */
namespace CALTAVIA.Network.Messages
{
    public class MessageHeader : GameEventMessage
    {
        public class EventData
        {
            public Objects.MessageHeader Header;
        }

        public EventData Data;

        public delegate void EventHandler(MessageHeader data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "MessageHeader"; }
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
