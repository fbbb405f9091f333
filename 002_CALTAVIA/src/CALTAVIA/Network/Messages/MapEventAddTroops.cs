/*
 * Carries a map event that adds a troop movement, read from the positional Values inherited from
 * MapEventData. Execute hands the whole message to the handlers subscribed to the static OnEvent,
 * so every subscriber sees every such message. AddTroopsData converts a slot into a typed value on
 * each read, so nothing is cached, and reading past the end of Values fails.
 */
using System;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class MapEventAddTroops : MapEventMessage
    {
        public AddTroopsData Data;

        public static event EventHandler OnEvent;

        public override string MapEventType
        {
            get
            {
                return "AddTroops";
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
        /// Slots 0 to 16 are required by position, and slot 17 is optional. Numeric slots go
        /// through Convert, so a boxed int, long, double or numeric string all work, and a null
        /// slot yields 0.
        /// </summary>
        public class AddTroopsData : MapEventData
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

            public long UserId
            {
                get
                {
                    return Convert.ToInt64(Values[5]);
                }
            }

            public long AllianceId
            {
                get
                {
                    return Convert.ToInt64(Values[6]);
                }
            }

            public string Name
            {
                get
                {
                    return (string)Values[7];
                }
            }

            public int Soldiers
            {
                get
                {
                    return Convert.ToInt32(Values[8]);
                }
            }

            public long Start
            {
                get
                {
                    return Convert.ToInt64(Values[9]);
                }
            }

            public long End
            {
                get
                {
                    return Convert.ToInt64(Values[10]);
                }
            }

            /// <summary>
            /// The wire integer is cast straight to ActionType, so a number with no matching member
            /// still becomes an ActionType value without error.
            /// </summary>
            public ActionType Action
            {
                get
                {
                    return (ActionType)Convert.ToInt32(Values[11]);
                }
            }

            public double Progress
            {
                get
                {
                    return Convert.ToDouble(Values[12]);
                }
            }

            public long ProgressTime
            {
                get
                {
                    return Convert.ToInt64(Values[13]);
                }
            }

            public TroopsType TroopsType
            {
                get
                {
                    return (TroopsType)Convert.ToInt32(Values[14]);
                }
            }

            /// <summary>
            /// Slot 15 is read only for ATTACK troops: 0, 1 and 2 map to SPEED, TROOPS and
            /// RESOURCES, and anything else maps to UNDEFINED. For TRANSPORT and SPY the result
            /// follows from TroopsType alone, and this property never reads slot 15. Example:
            /// ATTACK with slot 15 = 2 gives RESOURCES, while SPY with slot 15 = 2 gives SPY.
            /// </summary>
            public VehicleType VehicleType
            {
                get
                {
                    if (TroopsType == TroopsType.ATTACK)
                    {
                        int raw = Convert.ToInt32(Values[15]);
                        switch (raw)
                        {
                            case 0:
                                return VehicleType.SPEED;
                            case 1:
                                return VehicleType.TROOPS;
                            case 2:
                                return VehicleType.RESOURCES;
                            default:
                                return VehicleType.UNDEFINED;
                        }
                    }
                    else if (TroopsType == TroopsType.TRANSPORT)
                    {
                        return VehicleType.TRANSPORT;
                    }
                    else if (TroopsType == TroopsType.SPY)
                    {
                        return VehicleType.SPY;
                    }
                    else
                    {
                        return VehicleType.UNDEFINED;
                    }
                }
            }


            /// <summary>
            /// A null slot gives false, and a string slot must read True or False or Convert
            /// throws.
            /// </summary>
            public bool IsNew
            {
                get
                {
                    return Convert.ToBoolean(Values[16]);
                }
            }

            /// <summary>
            /// A message with fewer than 18 slots carries no world, so the current world from
            /// GameApi.Instance is used; for example, a 17-slot message always reports the client's
            /// own world.
            /// </summary>
            public int WorldId
            {
                get
                {
                    return Values.Length < 18 ? GameApi.Instance.WorldId : Convert.ToInt32(Values[17]);
                }
            }
        }

        public delegate void EventHandler(MapEventAddTroops data);
    }
}
