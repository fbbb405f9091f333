/*
 * Server event "CollisionUpdated" giving the new state of one entry under a collision key: its
 * ActionType, alliance id, End, Progress and ProgressTime. Execute forwards the message to any
 * handlers subscribed to the static OnEvent.
 */
namespace CALTAVIA.Network.Messages
{
    public class CollisionUpdated : GameEventMessage
    {
        public class EventData
        {
            public string Key;
            public string Id;
            public ActionType Action;
            public long AllianceId;
            public long End;
            public double Progress;
            public long ProgressTime;
        }

        public EventData Data;

        public delegate void EventHandler(CollisionUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "CollisionUpdated"; }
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
