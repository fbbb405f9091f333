using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// User diplomacy update notification.
    /// </summary>
    public class DiplomacyDetails : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(DiplomacyDetails data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event DiplomacyDetails.EventHandler OnEvent;

        /// <summary>
        /// Payload shape carrying full alliance details for friends and foes, rather than the bare
        /// ids of DiplomacyUpdated.
        /// </summary>
        public class EventData
        {
            /// <summary>
            /// Diplomacy level.
            /// </summary>
            public long                  Id;        
            /// <summary>
            /// Friend details.
            /// </summary>
            public DiplomacyDetail[]     Friends;
            /// <summary>
            /// Foe details.
            /// </summary>
            public DiplomacyDetail[]     Foes;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public DiplomacyDetails.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages; renaming it stops this
        /// notification from being dispatched.
        /// </summary>
        public override string Key { get { return "DiplomacyDetails"; } }

        public override void Execute()
        {
            // Raises the static event only when at least one handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
