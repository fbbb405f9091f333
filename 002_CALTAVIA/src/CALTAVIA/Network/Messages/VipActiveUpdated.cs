/*
 * A game event message keyed "VipActiveUpdated" that carries an old and a new long value in Data.
 * Execute passes the whole message to every handler on the static OnEvent, which all instances
 * share, and does nothing when none are subscribed.
 */
namespace CALTAVIA.Network.Messages
{
    public class VipActiveUpdated : GameEventMessage
    {
        public class EventData
        {
            public long NewValue;
            public long OldValue;
        }

        public delegate void EventHandler(VipActiveUpdated data); public static event EventHandler OnEvent;

        public VipActiveUpdated.EventData Data;

        public override string Key
        {
            get
            {
                return "VipActiveUpdated";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            OnEvent(this);
        }
    }
}
