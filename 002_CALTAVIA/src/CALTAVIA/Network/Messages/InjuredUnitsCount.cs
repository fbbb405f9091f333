/*
 * Server event "InjuredUnitsCount" carrying a single integer, NewValue. Execute passes the message
 * to each subscriber of the static OnEvent and does nothing when none is attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class InjuredUnitsCount : GameEventMessage
    {
        public class EventData
        {
            public int NewValue;
        }

        public EventData Data;

        public delegate void EventHandler(InjuredUnitsCount data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "InjuredUnitsCount"; }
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
