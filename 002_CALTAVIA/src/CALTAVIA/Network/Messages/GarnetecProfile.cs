namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Garnetec profile notification.
    /// </summary>
    public class GarnetecProfile : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(GarnetecProfile data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event GarnetecProfile.EventHandler OnEvent;

        /// <summary>
        /// Profile reply holding the account id and email as strings.
        /// </summary>
        public class EventData
        {
            public string Id;
            public string Email;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public GarnetecProfile.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages.
        /// </summary>
        public override string Key { get { return "GarnetecProfile"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
