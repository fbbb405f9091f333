/*
 * Server event "HeroPortraitChanged" carrying new and old portrait values as integers. Execute
 * forwards the message to each handler subscribed to the static OnEvent, or does nothing when
 * there are no handlers.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroPortraitChanged : GameEventMessage
    {
        public class EventData
        {
            public int NewValue;
            public int OldValue;
        }

        public EventData Data;

        public delegate void EventHandler(HeroPortraitChanged data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroPortraitChanged"; }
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
