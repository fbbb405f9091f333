/*
 * Reports a change to one message named by Id, carrying its Read value as a long and its Replied
 * flag; Execute forwards the whole instance to static OnEvent subscribers, if any.
 */
namespace CALTAVIA.Network.Messages
{
    public class MessageUpdated : GameEventMessage
    {
        public class EventData
        {
            public string Id;
            public long Read;
            public bool Replied;
        }

        public EventData Data;

        public delegate void EventHandler(MessageUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "MessageUpdated"; }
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
