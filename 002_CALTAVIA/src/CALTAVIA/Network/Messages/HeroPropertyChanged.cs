/*
 * Server event "HeroPropertyChanged" naming the property that changed, either Wanted or
 * DetainedUntil. It carries new and old values as doubles plus a separate long value. Json.NET
 * fills Data when the message is parsed. Execute forwards the message to any static OnEvent
 * subscribers.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroPropertyChanged : GameEventMessage
    {
        public enum HeroPropertyType
        {
            Wanted,
            DetainedUntil
        }

        public class EventData
        {
            public HeroPropertyType Property;
            public double NewValue;
            public double OldValue;
            public long LongValue;
        }

        public EventData Data;

        public delegate void EventHandler(HeroPropertyChanged data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroPropertyChanged"; }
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
