namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Garnetec connect notification.
    /// </summary>
    public class GarnetecConnect : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(GarnetecConnect data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event GarnetecConnect.EventHandler OnEvent;

        /// <summary>
        /// Server reply to linking, carrying a token and the linked Garnetec id.
        /// </summary>
        public class EventData
        {
            public string Token;
            public string GarnetecId;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public GarnetecConnect.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages.
        /// </summary>
        public override string Key { get { return "GarnetecConnect"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
