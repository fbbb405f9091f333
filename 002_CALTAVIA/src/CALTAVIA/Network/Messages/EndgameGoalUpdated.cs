using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Endgame goal status updated notification.
    /// </summary>
    public class EndgameGoalUpdated : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(EndgameGoalUpdated data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event EndgameGoalUpdated.EventHandler OnEvent;

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public EndgameGoal Data;

        /// <summary>
        /// Message key for goal updates; Data is deserialized directly as an EndgameGoal.
        /// </summary>
        public override string Key { get { return "EndgameGoalUpdated"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
