using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class GameEventOverview : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(GameEventOverview data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event GameEventOverview.EventHandler OnEvent;

        /// <summary>
        /// Overview values for one event class, the class named in GetEventOverview.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// Event class.
            /// </summary>
            public GameEventClassType     EventClass;
            /// <summary>
            /// Event overview data values.
            /// </summary>
            public GameEventOverviewData[] Values;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public GameEventOverview.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages.
        /// </summary>
        public override string Key { get { return "GameEventOverview"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
