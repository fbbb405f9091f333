/*
 * Delivers a map event that changes an existing troop movement's route, soldier count, timing and
 * action. Execute raises the static OnEvent with the whole message, and UpdateTroopsData converts
 * positional slots on each read.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class MapEventUpdateTroopsAction : MapEventMessage
    {
        public UpdateTroopsData Data;

        public static event EventHandler OnEvent;

        public override string MapEventType
        {
            get
            {
                return "UpdateTroopsAction";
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
        /// Eleven slots, 0 to 10, are expected. The order differs from MapEventAddTroops: no user,
        /// alliance or name slots follow the coordinates, so Soldiers sits at slot 5 here instead
        /// of slot 8.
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

            public int FromX
            {
                get
                {
                    return Convert.ToInt32(Values[1]);
                }
            }

            public int FromY
            {
                get
                {
                    return Convert.ToInt32(Values[2]);
                }
            }

            public int ToX
            {
                get
                {
                    return Convert.ToInt32(Values[3]);
                }
            }

            public int ToY
            {
                get
                {
                    return Convert.ToInt32(Values[4]);
                }
            }

            /// <summary>
            /// Convert.ToInt32 rounds a fractional value to the nearest even integer, so 2.5
            /// becomes 2 and 3.5 becomes 4.
            /// </summary>
            public int Soldiers
            {
                get
                {
                    return Convert.ToInt32(Values[5]);
                }
            }

            public long Start
            {
                get
                {
                    return Convert.ToInt64(Values[6]);
                }
            }

            public long End
            {
                get
                {
                    return Convert.ToInt64(Values[7]);
                }
            }

            /// <summary>
            /// The number is cast without a range check, so an unknown value becomes an ActionType
            /// with no named member.
            /// </summary>
            public ActionType Action
            {
                get
                {
                    return (ActionType)Convert.ToInt32(Values[8]);
                }
            }

            public double Progress
            {
                get
                {
                    return Convert.ToDouble(Values[9]);
                }
            }

            public long ProgressTime
            {
                get
                {
                    return Convert.ToInt64(Values[10]);
                }
            }
        }

        public delegate void EventHandler(MapEventUpdateTroopsAction data);
    }
}
