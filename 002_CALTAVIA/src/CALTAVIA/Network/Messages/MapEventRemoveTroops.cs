/*
 * Delivers a map event that removes troops: Execute passes the message to the subscribers of the
 * static OnEvent, and RemoveTroopsData reads only the troop id, a string cast from slot 0 that is
 * null when that slot is null.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class MapEventRemoveTroops : MapEventMessage
    {
        public RemoveTroopsData Data;

        public static event EventHandler OnEvent;

        public override string MapEventType
        {
            get
            {
                return "RemoveTroops";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }

        public class RemoveTroopsData : MapEventData
        {
            public string Id
            {
                get
                {
                    return (string)Values[0];
                }
            }
        }

        public delegate void EventHandler(MapEventRemoveTroops data);
    }
}
