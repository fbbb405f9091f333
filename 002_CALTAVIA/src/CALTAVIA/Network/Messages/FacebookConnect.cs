namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Facebook connect notification.
    /// </summary>
    public class FacebookConnect : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(FacebookConnect data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event FacebookConnect.EventHandler OnEvent;

        /// <summary>
        /// Server reply to linking; carries a token and the linked Facebook id.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// Token.
            /// </summary>
            public string Token;
            /// <summary>
            /// Facebook id.
            /// </summary>
            public string FacebookId;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public FacebookConnect.EventData Data;

        /// <summary>
        /// Message key, shared in name with the request class in another namespace.
        /// </summary>
        public override string Key { get { return "FacebookConnect"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
