using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Endgame goal status notification.
    /// </summary>
    public class EndgameGoalStatus : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(EndgameGoalStatus data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event EndgameGoalStatus.EventHandler OnEvent;

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public Objects.EndgameGoalStatus[] Data;

        /// <summary>
        /// Occupation time in milliseconds.
        /// </summary>
        public long OccupationMs;

        /// <summary>
        /// Message key; OccupationMs arrives next to the status array and is the divisor for
        /// per-alliance progress percentages.
        /// </summary>
        public override string Key { get { return "EndgameGoalStatus"; } }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
