/*
 * Delivers a game event announcing a newly added troop group, and PlayerTroops builds its local
 * record from this EventData. Execute raises the static OnEvent with the whole message. Named
 * fields carry the id, unit counts, boosts and skills, while the rest of the state is read by
 * position from Values on each property access.
 */
using System;
using System.Collections.Generic;

namespace CALTAVIA.Network.Messages
{
    public class TroopsAdded : GameEventMessage
    {
        public EventData Data;

        public static event EventHandler OnEvent;

        public override string Key
        {
            get
            {
                return "TroopsAdded";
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
        /// Values must hold at least 14 slots, 0 to 13, for every property to be readable; with a
        /// shorter array the later properties throw.
        /// </summary>
        public class EventData
        {
            public string Id;
            public Dictionary<string, int> Units;
            public object[] Boosts;
            public object[] ActiveSkills;
            public object[] Values;

            /// <summary>
            /// A null slot gives false, and a string slot must read True or False or Convert
            /// throws.
            /// </summary>
            public bool HeroPresent
            {
                get
                {
                    return Convert.ToBoolean(Values[0]);
                }
            }

            public int X
            {
                get
                {
                    return Convert.ToInt32(Values[1]);
                }
            }

            public int Y
            {
                get
                {
                    return Convert.ToInt32(Values[2]);
                }
            }

            public string Intention
            {
                get
                {
                    return (string)Values[3];
                }
            }

            public string Action
            {
                get
                {
                    return (string)Values[4];
                }
            }

            public long Start
            {
                get
                {
                    return Convert.ToInt64(Values[5]);
                }
            }

            public long End
            {
                get
                {
                    return Convert.ToInt64(Values[6]);
                }
            }

            public double Progress
            {
                get
                {
                    return Convert.ToDouble(Values[7]);
                }
            }

            public long ProgressTime
            {
                get
                {
                    return Convert.ToInt64(Values[8]);
                }
            }

            /// <summary>
            /// The resource class and type stay raw strings here; PlayerTroops parses them with
            /// GameObjectUtils and skips the parse when a slot is null.
            /// </summary>
            public string ResourceClass
            {
                get
                {
                    return (string)Values[9];
                }
            }

            public string ResourceType
            {
                get
                {
                    return (string)Values[10];
                }
            }

            public int ResourceValue
            {
                get
                {
                    return Convert.ToInt32(Values[11]);
                }
            }

            public int ResourceCapacity
            {
                get
                {
                    return Convert.ToInt32(Values[12]);
                }
            }

            public string TargetName {
                get {
                    return (string) Values[13];
                }
            }
        }

        public delegate void EventHandler(TroopsAdded data);
    }
}
