/*
 * Delivers a map event that changes the alliance shown for a troop movement, raising the static
 * OnEvent with the whole message.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class MapEventTroopsAllianceUpdate : MapEventMessage
    {
        public UpdateTroopsData Data;

        public static event EventHandler OnEvent;

        public override string MapEventType
        {
            get
            {
                return "TroopsAllianceUpdate";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }

        /// <summary>
        /// Slot 0 is the troop id, slot 1 the alliance id and slot 2 the alliance name. The strings
        /// are cast, so a non-string slot throws InvalidCastException, while a null alliance id
        /// converts to 0.
        /// </summary>
        public class UpdateTroopsData : MapEventData
        {
            public string Id
            {
                get
                {
                    return (string)Values[0];
                }
            }

            public long AllianceId
            {
                get
                {
                    return Convert.ToInt64(Values[1]);
                }
            }

            public string Name
            {
                get
                {
                    return (string)Values[2];
                }
            }
        }

        public delegate void EventHandler(MapEventTroopsAllianceUpdate data);
    }
}
