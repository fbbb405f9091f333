namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Equipment received notification.
    /// </summary>
    public class EquipmentAssigned : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(EquipmentAssigned data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event EquipmentAssigned.EventHandler OnEvent;

        /// <summary>
        /// Payload identifying which vehicle slot received which equipment key.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// The id of the vehicle.
            /// </summary>
            public long   VehicleId;
            /// <summary>
            /// The equipment slot in the vehicle.
            /// </summary>
            public int    Index;
            /// <summary>
            /// The key of the equipment.
            /// </summary>
            public string Key;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public EquipmentAssigned.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages; it must equal the server's name
        /// for this notification.
        /// </summary>
        public override string Key { get { return "EquipmentAssigned"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
