/*
 * A game event message keyed "VipPointsUpdated" whose Data holds old and new level and old and new
 * points as ints. Execute hands the message to every subscriber of the static, shared OnEvent and
 * does nothing when there are none.
 */
namespace CALTAVIA.Network.Messages
{
    public class VipPointsUpdated : GameEventMessage
    {
        public class EventData
        {
            public int NewLevel;

            public int OldLevel;

            public int NewPoints;

            public int OldPoints;
        }

        public delegate void EventHandler(VipPointsUpdated data); public static event EventHandler OnEvent;

        public VipPointsUpdated.EventData Data;

        public override string Key
        {
            get
            {
                return "VipPointsUpdated";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            OnEvent(this);
        }
    }
}
