/*
 * Defines TeleportStatus, a target position with a world id, and a message that uses it directly
 * as Data instead of a nested EventData; Execute passes the instance to static OnEvent
 * subscribers.
 */
namespace CALTAVIA.Network.Messages
{
    public class TeleportStatus
    {
        public int X;
        public int Y;
        public int WorldId;
    }

    public class TeleportBegin : GameEventMessage
    {
        public TeleportStatus Data;

        public delegate void EventHandler(TeleportBegin data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "TeleportBegin"; }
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
