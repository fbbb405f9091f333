/*
 * Carries an End value and a TheDonId identifier, both longs; Execute raises the static OnEvent
 * with this instance, and the message has no effect when nothing is subscribed.
 */
namespace CALTAVIA.Network.Messages
{
    public class TitlesStatus : GameEventMessage
    {
        public class EventData
        {
            public long End;
            public long TheDonId;
        }

        public EventData Data;

        public delegate void EventHandler(TitlesStatus data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "TitlesStatus"; }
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
