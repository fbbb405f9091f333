namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Diplomacy update notification.
    /// </summary>
    public class DiplomacyUpdated : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(DiplomacyUpdated data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event DiplomacyUpdated.EventHandler OnEvent;

        /// <summary>
        /// Payload shape of the notification; Friends and Foes hold bare alliance ids, unlike
        /// DiplomacyDetails which carries names and tags.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// Diplomacy level.
            /// </summary>
            public long   Id;        
            /// <summary>
            /// Alliance ids of friends.
            /// </summary>
            public long[] Friends;
            /// <summary>
            /// Alliance ids of foes.
            /// </summary>
            public long[] Foes;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public DiplomacyUpdated.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages; it must stay identical to the
        /// server's name for this notification.
        /// </summary>
        public override string Key { get { return "DiplomacyUpdated"; } }

        public override void Execute()
        {
            // Copying to a null check guards against no subscribers; handlers run synchronously in
            // subscription order.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
