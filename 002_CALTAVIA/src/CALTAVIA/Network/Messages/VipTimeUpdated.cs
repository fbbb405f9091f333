/*
 * A game event message keyed "VipTimeUpdated" that carries an old and a new long value in Data.
 * Execute passes the message to every handler on the static OnEvent, shared by all instances, and
 * does nothing when no handler is subscribed.
 */
namespace CALTAVIA.Network.Messages
{
    public class VipTimeUpdated : GameEventMessage
    {
        public class EventData
        {
            public long NewValue;
            public long OldValue;
        }

        public delegate void EventHandler(VipTimeUpdated data); public static event EventHandler OnEvent;

        public VipTimeUpdated.EventData Data;

        public override string Key
        {
            get
            {
                return "VipTimeUpdated";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            OnEvent(this);
        }
    }
}
