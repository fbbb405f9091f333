namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Equipment boosted notification.
    /// </summary>
    public class EquipmentBoosted : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(EquipmentBoosted data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event EquipmentBoosted.EventHandler OnEvent;

        /// <summary>
        /// Payload for a boosted slot, carrying the new expiry time as milliseconds since 1970.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// The id of the vehicle.
            /// </summary>
            public long VehicleId;
            /// <summary>
            /// The equipment slot in the vehicle.
            /// </summary>
            public int  Index;
            /// <summary>
            /// The equipment expires time in milliseconds since 1970.
            /// </summary>
            public long Expires;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public EquipmentBoosted.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages; it must equal the server's name
        /// for this notification.
        /// </summary>
        public override string Key { get { return "EquipmentBoosted"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
