/*
 * Delivers an array of RemoteWorldData records to static OnEvent subscribers; their visibility and
 * access windows are judged later through each record's IsVisible and IsAccessible with a
 * caller-supplied time.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class RemoteWorldsUpdated : GameEventMessage
    {
        public class EventData
        {
            public RemoteWorldData[] Worlds;
        }

        public EventData Data;

        public delegate void EventHandler(RemoteWorldsUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "RemoteWorldsUpdated"; }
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
