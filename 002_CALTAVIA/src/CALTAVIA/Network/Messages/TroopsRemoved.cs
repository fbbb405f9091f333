/*
 * Delivers a game event that removes a troop group, raising the static OnEvent with the message;
 * its data holds only the group's Id string.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class TroopsRemoved : GameEventMessage
    {
        public EventData Data;

        public static event EventHandler OnEvent;

        public override string Key
        {
            get
            {
                return "TroopsRemoved";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }

        public class EventData
        {
            public string Id;
        }

        public delegate void EventHandler(TroopsRemoved data);
    }
}
