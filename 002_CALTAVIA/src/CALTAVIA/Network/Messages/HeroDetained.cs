/*
 * Server event "HeroDetained" carrying a Start and an End value. Execute forwards the message to
 * every subscriber of the static OnEvent and does nothing when there is none.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroDetained : GameEventMessage
    {
        public class EventData
        {
            public long Start;
            public long End;
        }

        public EventData Data;

        public delegate void EventHandler(HeroDetained data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroDetained"; }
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
