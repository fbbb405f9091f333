/*
 * Server event "HeroNameChanged" carrying new and old name strings. Execute hands the parsed
 * message to every static OnEvent subscriber and skips the call when none is attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroNameChanged : GameEventMessage
    {
        public class EventData
        {
            public string NewValue;
            public string OldValue;
        }

        public EventData Data;

        public delegate void EventHandler(HeroNameChanged data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroNameChanged"; }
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
