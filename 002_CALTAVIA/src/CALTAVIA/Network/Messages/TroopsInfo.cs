/*
 * Delivers a game event describing a troop group's owner, alliance, power, action and resources,
 * raised through the static OnEvent. EventData reads positional Values, and the last two world
 * slots are optional so shorter messages still parse.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class TroopsInfo : GameEventMessage
    {
        public EventData Data;

        public static event EventHandler OnEvent;

        public override string Key
        {
            get
            {
                return "TroopsInfo";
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
            public object[] Values;

            public long PlayerId
            {
                get
                {
                    return Convert.ToInt64(Values[0]);
                }
            }

            public string PlayerName
            {
                get
                {
                    return (string)Values[1];
                }
            }

            public long AllianceId
            {
                get
                {
                    return Convert.ToInt64(Values[2]);
                }
            }

            public string AllianceName
            {
                get
                {
                    return (string)Values[3];
                }
            }

            public long Power
            {
                get
                {
                    return Convert.ToInt64(Values[4]);
                }
            }

            public string Action
            {
                get
                {
                    return (string)Values[5];
                }
            }

            public int ResourceValue
            {
                get
                {
                    return Convert.ToInt32(Values[6]);
                }
            }

            public int ResourceCapacity
            {
                get
                {
                    return Convert.ToInt32(Values[7]);
                }
            }

            /// <summary>
            /// Fewer than 9 slots means no world was sent, and 0 is returned; FromWorldId follows
            /// the same rule with 10 slots.
            /// </summary>
            public int WorldId
            {
                get
                {
                    return Values.Length < 9 ? 0 : Convert.ToInt32(Values[8]);
                }
            }

            public int FromWorldId
            {
                get
                {
                    return Values.Length < 10 ? 0 : Convert.ToInt32(Values[9]);
                }
            }

            /// <summary>
            /// True only when a world is known, it differs from the origin world and it equals the
            /// client's current world. Example: current world 5, WorldId 5 and FromWorldId 3 give
            /// true; with only 9 slots FromWorldId is 0, so WorldId 5 still gives true; with 8
            /// slots WorldId is 0 and the result is false.
            /// </summary>
            public bool IsIntruder()
            {
                return WorldId != 0 && WorldId != FromWorldId && WorldId == GameApi.Instance.WorldId;
            }
        }

        public delegate void EventHandler(TroopsInfo data);
    }
}
