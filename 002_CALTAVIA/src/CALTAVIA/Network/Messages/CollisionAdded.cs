/*
 * Server event "CollisionAdded" reporting a collision at map cell X, Y, with a Key string and its
 * incoming troops. Json.NET fills Data during GameMessageFactory.Parse, and Execute forwards the
 * message to each static OnEvent subscriber.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class CollisionAdded : GameEventMessage
    {
        public class EventData
        {
            public string Key;
            public int X;
            public int Y;
            public IncomingTroops[] IncomingTroops;
        }

        public EventData Data;

        public delegate void EventHandler(CollisionAdded data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "CollisionAdded"; }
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
