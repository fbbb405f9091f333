/*
 * Server event "MessageBody" pairing a message id with an Objects.MessageBody. That type is
 * written in full because this class has the same name. Execute forwards the message to static
 * OnEvent subscribers.
 */
namespace CALTAVIA.Network.Messages
{
    public class MessageBody : GameEventMessage
    {
        public class EventData
        {
            public Objects.MessageBody Body;
            public string Id;
        }

        public EventData Data;

        public delegate void EventHandler(MessageBody data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "MessageBody"; }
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
