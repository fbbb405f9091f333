namespace CALTAVIA.Network.Messages
{
    public class GameEventStatusUpdated : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(GameEventStatusUpdated data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event GameEventStatusUpdated.EventHandler OnEvent;

        /// <summary>
        /// Per-event progress; a level or rank above its claimed value indicates unclaimed rewards.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// Event id.
            /// </summary>
            public long Id;
            /// <summary>
            /// Current level.
            /// </summary>
            public int  Level;
            /// <summary>
            /// Last claimed level.
            /// </summary>
            public int  ClaimedLevel;
            /// <summary>
            /// Current rank.
            /// </summary>
            public int  Rank;
            /// <summary>
            /// Last claimed rank.
            /// </summary>
            public int  ClaimedRank;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public GameEventStatusUpdated.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages.
        /// </summary>
        public override string Key { get { return "GameEventStatusUpdated"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
