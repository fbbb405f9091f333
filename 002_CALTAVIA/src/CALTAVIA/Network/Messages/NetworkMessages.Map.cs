// MapEvents
namespace CALTAVIA.Network.Messages
{
    // Map Events

    public class MapEventSubscribed : CALTAVIA.Network.Messages.MapEventMessage
    {
        /// <summary>
        /// Handlers receive the whole message, so they can read both Data and MapEventType.
        /// </summary>
        public delegate void EventHandler(MapEventSubscribed data);
        /// <summary>
        /// Static, so handlers are shared by every instance of this class and stay attached until
        /// removed; Execute raises it.
        /// </summary>
        public static event EventHandler OnEvent;

        /// <summary>
        /// Each map event class in this namespace returns its own distinct type string.
        /// </summary>
        public override string MapEventType { get { return "Subscribed"; } }

        /// <summary>
        /// Uses the base data type, with none of the typed slot accessors that the other events
        /// declare.
        /// </summary>
        public MapEventMessage.MapEventData Data;
        /// <summary>
        /// Raises OnEvent with this message; the null check skips the call when nothing has
        /// subscribed, since invoking a null event would throw.
        /// </summary>
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventAddCity : CALTAVIA.Network.Messages.MapEventMessage
    {
        /// <summary>
        /// Typed view over the positional Values array: each property reads one fixed slot, so the
        /// order of values in the message defines what they mean.
        /// </summary>
        public class AddCityData : MapEventMessage.MapEventData
        {
            public AddCityData()
            {
            }

            /// <summary>
            /// Convert.ToInt32 accepts boxed numbers or numeric strings and turns a null slot into
            /// 0, but a slot past the end of Values throws.
            /// </summary>
            public int X { get { return System.Convert.ToInt32(this.Values[0]); } }
            public int Y { get { return System.Convert.ToInt32(this.Values[1]); } }
            public long PlayerId { get { return System.Convert.ToInt64(this.Values[2]); } }
            public long AllianceId { get { return System.Convert.ToInt64(this.Values[3]); } }
            /// <summary>
            /// Cast rather than converted, so this slot must hold a string or null, or the get
            /// throws InvalidCastException.
            /// </summary>
            public string Name { get { return (string)this.Values[4]; } }
            /// <summary>
            /// The setter stores the boxed int back into slot 5, so a later get reads the new value
            /// through the same conversion.
            /// </summary>
            public int Level { get { return System.Convert.ToInt32(this.Values[5]); } set { Values[5] = value; } }
            public long Burning { get { return System.Convert.ToInt64(this.Values[6]); } set { Values[6] = value; } }
            public long Shield { get { return System.Convert.ToInt64(this.Values[7]); } set { Values[7] = value; } }
            public bool Wanted { get { return System.Convert.ToBoolean(this.Values[8]); } set { Values[8] = value; } }
            /// <summary>
            /// Optional trailing slot: a message with only nine values reports world 0 instead of
            /// throwing.
            /// </summary>
            public int WorldId { get { return (this.Values.Length < 10) ? 0 : System.Convert.ToInt32(this.Values[9]); } }
            /// <summary>
            /// The getter falls back to false when the message has fewer than eleven values, for
            /// example ten.
            /// </summary>
            public bool Holiday { get { return (this.Values.Length < 11) ? false : System.Convert.ToBoolean(this.Values[10]); } set { Values[10] = value; } }
        }
        public delegate void EventHandler(MapEventAddCity data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "AddCity"; } }

        public AddCityData Data;
        /// <summary>
        /// Same dispatch as every event here: the static OnEvent is raised with this message if it
        /// has any handlers.
        /// </summary>
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    } 

    public class MapEventRemoveCity : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class RemoveCityData : MapEventMessage.MapEventData
        {
            public RemoveCityData()
            {
            }
            /// <summary>
            /// Player id comes first and the coordinates follow, the reverse of AddCityData's
            /// order.
            /// </summary>
            public long PlayerId { get { return System.Convert.ToInt64(this.Values[0]); } }
            public int X { get { return System.Convert.ToInt32(this.Values[1]); } }
            public int Y { get { return System.Convert.ToInt32(this.Values[2]); } }
        }
        public delegate void EventHandler(MapEventRemoveCity data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "RemoveCity"; } }

        public RemoveCityData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventCityAllianceUpdate : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class CityUpdateData : MapEventMessage.MapEventData
        {
            public CityUpdateData()
            {
            }
            public long PlayerId { get { return System.Convert.ToInt64(this.Values[0]); } }
            public long AllianceId { get { return System.Convert.ToInt64(this.Values[1]); } }
            /// <summary>
            /// Third slot, cast directly, so it must be a string or null.
            /// </summary>
            public string Name { get { return (string)this.Values[2]; } }
        }
        public delegate void EventHandler(MapEventCityAllianceUpdate data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "CityAllianceUpdate"; } }

        public CityUpdateData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventBurnCity : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class AddCityData : MapEventMessage.MapEventData
        {
            public AddCityData()
            {
            }

            /// <summary>
            /// Two slots only: the player id, then the burning value.
            /// </summary>
            public long PlayerId { get { return System.Convert.ToInt64(this.Values[0]); } }
            public long Burning { get { return System.Convert.ToInt64(this.Values[1]); } }
        }
        public delegate void EventHandler(MapEventBurnCity data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "BurnCity"; } }

        public AddCityData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventWantedCity : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class AddCityData : MapEventMessage.MapEventData
        {
            public AddCityData()
            {
            }

            public long PlayerId { get { return System.Convert.ToInt64(this.Values[0]); } }
            /// <summary>
            /// Convert.ToBoolean accepts bools, numbers (any non-zero is true) and "True"/"False"
            /// strings.
            /// </summary>
            public bool Wanted { get { return System.Convert.ToBoolean(this.Values[1]); } }
        }
        public delegate void EventHandler(MapEventWantedCity data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "WantedCity"; } }

        public AddCityData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventShieldCity : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class AddCityData : MapEventMessage.MapEventData
        {
            public AddCityData()
            {
            }

            public long PlayerId { get { return System.Convert.ToInt64(this.Values[0]); } }
            public long Shield { get { return System.Convert.ToInt64(this.Values[1]); } }
            /// <summary>
            /// The third slot is optional; a two-value message reports false.
            /// </summary>
            public bool Holiday { get { return (this.Values.Length < 3) ? false : System.Convert.ToBoolean(this.Values[2]); } }
        }
        public delegate void EventHandler(MapEventShieldCity data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "ShieldCity"; } }

        public AddCityData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventCityLevel : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class CityLevelData : MapEventMessage.MapEventData
        {
            public CityLevelData()
            {
            }

            public long PlayerId { get { return System.Convert.ToInt64(this.Values[0]); } }
            /// <summary>
            /// The second slot carries the level; the first slot is the player id.
            /// </summary>
            public int Level { get { return System.Convert.ToInt32(this.Values[1]); } }
        }
        public delegate void EventHandler(MapEventCityLevel data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "CityLevel"; } }

        public CityLevelData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventAddResource : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class AddResourceData : MapEventMessage.MapEventData
        {
            public AddResourceData()
            {
            }

            /// <summary>
            /// Key built from the raw first two slots joined by a comma; values 12 and 34 give
            /// "12,34". The three other resource events build their Id the same way.
            /// </summary>
            public string Id { get { return this.Values[0] + "," + this.Values[1]; } }
            public int X { get { return System.Convert.ToInt32(this.Values[0]); } }
            public int Y { get { return System.Convert.ToInt32(this.Values[1]); } }
            /// <summary>
            /// The slot is converted to int and then cast to the enum; a number with no matching
            /// member still casts without error.
            /// </summary>
            public ResourceClass ResourceClass { get { return (ResourceClass)System.Convert.ToInt32(this.Values[2]); } }
            public ResourceType ResourceType { get { return (ResourceType)System.Convert.ToInt32(this.Values[3]); } }
            /// <summary>
            /// Level, Capacity, Units and MaxUnits have setters that write back into slots 4 to 7,
            /// so the stored data can be changed in place.
            /// </summary>
            public int Level { get { return System.Convert.ToInt32(this.Values[4]); } set { Values[4] = value; } }
            public int Capacity { get { return System.Convert.ToInt32(this.Values[5]); } set { Values[5] = value; } }
            public int Units { get { return System.Convert.ToInt32(this.Values[6]); } set { Values[6] = value; } }
            public int MaxUnits { get { return System.Convert.ToInt32(this.Values[7]); } set { Values[7] = value; } }
        }
        public delegate void EventHandler(MapEventAddResource data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "AddResource"; } }

        public AddResourceData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventUpdateResourceCapacity : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class UpdateResourceData : MapEventMessage.MapEventData
        {
            public UpdateResourceData()
            {
            }

            public string Id { get { return this.Values[0] + "," + this.Values[1]; } }
            public int X { get { return System.Convert.ToInt32(this.Values[0]); } }
            public int Y { get { return System.Convert.ToInt32(this.Values[1]); } }
            public int Capacity { get { return System.Convert.ToInt32(this.Values[2]); } }
            /// <summary>
            /// Level is optional: a three-value update reports 0.
            /// </summary>
            public int Level { get { return (Values.Length < 4) ? 0 : System.Convert.ToInt32(this.Values[3]); } }
        }
        public delegate void EventHandler(MapEventUpdateResourceCapacity data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "UpdateResourceCapacity"; } }

        public UpdateResourceData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventUpdateResourceUnits : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class UpdateResourceData : MapEventMessage.MapEventData
        {
            public UpdateResourceData()
            {
            }

            public string Id { get { return this.Values[0] + "," + this.Values[1]; } }
            public int X { get { return System.Convert.ToInt32(this.Values[0]); } }
            public int Y { get { return System.Convert.ToInt32(this.Values[1]); } }
            public int Units { get { return System.Convert.ToInt32(this.Values[2]); } }
            /// <summary>
            /// -1 when the fourth slot is absent, which keeps it distinct from a sent maximum of 0.
            /// </summary>
            public int MaxUnits { get { return (Values.Length < 4) ? -1 : System.Convert.ToInt32(this.Values[3]); } }
        }
        public delegate void EventHandler(MapEventUpdateResourceUnits data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "UpdateResourceUnits"; } }

        public UpdateResourceData Data;
        public override void Execute()
        {
            if (OnEvent != null) { OnEvent(this); }
        }
    }

    public class MapEventRemoveResource : CALTAVIA.Network.Messages.MapEventMessage
    {
        public class RemoveResourceData : MapEventMessage.MapEventData
        {
            public RemoveResourceData()
            {
            }

            /// <summary>
            /// Same x,y key format as MapEventAddResource.Id, so the two can be compared directly.
            /// </summary>
            public string Id { get { return this.Values[0] + "," + this.Values[1]; } }
            public int X { get { return System.Convert.ToInt32(this.Values[0]); } }
            public int Y { get { return System.Convert.ToInt32(this.Values[1]); } }
        }
        public delegate void EventHandler(MapEventRemoveResource data);
        public static event EventHandler OnEvent;

        public override string MapEventType { get { return "RemoveResource"; } }

        public RemoveResourceData Data;
        public override void Execute()
        {
            // Raises the static OnEvent when it has handlers.
            if (OnEvent != null) { OnEvent(this); }
        }
    }
}
