/*
 * Reports a teleport result as a Success flag plus position and world id, held in its own
 * EventData rather than in TeleportStatus; Execute raises the static OnEvent with this instance
 * when subscribed.
 */
namespace CALTAVIA.Network.Messages
{
    public class TeleportEnd : GameEventMessage
    {
        public class EventData
        {
            public bool Success;
            public int X;
            public int Y;
            public int WorldId;
        }

        public EventData Data;

        public delegate void EventHandler(TeleportEnd data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "TeleportEnd"; }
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
