/*
 * Server event "HeroXpUpdated" carrying new and old experience values as longs. Execute forwards
 * the parsed message to each handler subscribed to the static OnEvent, if there is any.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroXpUpdated : GameEventMessage
    {
        public class EventData
        {
            public long NewValue;
            public long OldValue;
        }

        public EventData Data;

        public delegate void EventHandler(HeroXpUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroXpUpdated"; }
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
