/*
 * Server event "HeroDispatched" whose Data holds a single string, NewValue. Execute invokes the
 * static OnEvent with the message whenever at least one handler is subscribed.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroDispatched : GameEventMessage
    {
        public class EventData
        {
            public string NewValue;
        }

        public EventData Data;

        public delegate void EventHandler(HeroDispatched data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroDispatched"; }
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
