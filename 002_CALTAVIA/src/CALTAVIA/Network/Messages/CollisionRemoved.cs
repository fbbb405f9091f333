/*
 * Server event "CollisionRemoved" listing the ids removed under a collision key string. Execute
 * raises the static OnEvent with the message and skips the call when no handler is attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class CollisionRemoved : GameEventMessage
    {
        public class EventData
        {
            public string Key;
            public string[] Ids;
        }

        public EventData Data;

        public delegate void EventHandler(CollisionRemoved data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "CollisionRemoved"; }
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
