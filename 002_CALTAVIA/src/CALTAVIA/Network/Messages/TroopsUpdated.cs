/*
 * Delivers a game event with a troop group's new state, which PlayerTroops.Update copies onto the
 * existing record. Execute raises the static OnEvent with the whole message.
 */
using System;
using System.Collections.Generic;

namespace CALTAVIA.Network.Messages
{
    public class TroopsUpdated : GameEventMessage
    {
        public EventData Data;

        public static event EventHandler OnEvent;

        public override string Key
        {
            get
            {
                return "TroopsUpdated";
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
        /// Values holds nine slots, 0 to 8, with Action first. It has no coordinates, intention or
        /// target name, so those keep the values set when the group was added.
        /// </summary>
        public class EventData
        {
            public string Id;
            public Dictionary<string, int> Units;
            public object[] Values;

            public string Action
            {
                get
                {
                    return (string)Values[0];
                }
            }

            public long Start
            {
                get
                {
                    return Convert.ToInt64(Values[1]);
                }
            }

            public long End
            {
                get
                {
                    return Convert.ToInt64(Values[2]);
                }
            }

            public double Progress
            {
                get
                {
                    return Convert.ToDouble(Values[3]);
                }
            }
            
            public long ProgressTime
            {
                get
                {
                    return Convert.ToInt64(Values[4]);
                }
            }

            /// <summary>
            /// Either resource string may be null; PlayerTroops.Update then keeps the enum it
            /// parsed earlier.
            /// </summary>
            public string ResourceClass
            {
                get
                {
                    return (string)Values[5];
                }
            }

            public string ResourceType
            {
                get
                {
                    return (string)Values[6];
                }
            }

            public int ResourceValue
            {
                get
                {
                    return Convert.ToInt32(Values[7]);
                }
            }

            public int ResourceCapacity
            {
                get
                {
                    return Convert.ToInt32(Values[8]);
                }
            }
        }

        public delegate void EventHandler(TroopsUpdated data);
    }
}
