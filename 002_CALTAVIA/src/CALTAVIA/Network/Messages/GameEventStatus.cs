namespace CALTAVIA.Network.Messages
{
    public class GameEventStatus : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(GameEventStatus data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event GameEventStatus.EventHandler OnEvent;

        /// <summary>
        /// Schedule entry extending the shared event base with its event class.
        /// </summary>
        public class EventDataEntry : CALTAVIA.Network.Objects.GameEventBase
        {
            /// <summary>
            /// Event class.
            /// </summary>
            public Objects.GameEventClassType EventClass;
        }

        /// <summary>
        /// Full schedule plus the ids with rewards pending claim, suitable for ClaimEventRewards.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// The event schedule.
            /// </summary>
            public EventDataEntry[] Schedule;
            /// <summary>
            /// List of event ids to be claimed.
            /// </summary>
            public long[] Claim;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public GameEventStatus.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages.
        /// </summary>
        public override string Key { get { return "GameEventStatus"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
