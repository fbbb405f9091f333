/*
 * Delivers an array of WorldStatus entries and a Cooldown value to subscribers of the static
 * OnEvent; Execute invokes them synchronously with this instance and is skipped when nobody
 * listens.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class WorldInfo : GameEventMessage
    {
        public class EventData
        {
            public WorldStatus[] Worlds;
            public long Cooldown;
        }

        public EventData Data;

        public delegate void EventHandler(WorldInfo data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "WorldInfo"; }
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
