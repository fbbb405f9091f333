using System;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    /// <summary>
    /// Event highscore notification.
    /// </summary>
    public class GameEventHighscore : GameEventMessage
    {
        /// <summary>
        /// Event handler delegate signature.
        /// </summary>
        public delegate void EventHandler(GameEventHighscore data);

        /// <summary>
        /// Occurs when event data is received.
        /// </summary>
        public static event GameEventHighscore.EventHandler OnEvent;

        public class EventData
        {
            /// <summary>
            /// Event id.
            /// </summary>
            public long    Id;
            /// <summary>
            /// The highscores as raw rows.
            /// </summary>
            public object[][] Values;
        }

        /// <summary>
        /// Event data received from server.
        /// </summary>
        public GameEventHighscore.EventData Data;

        /// <summary>
        /// Message key matched against incoming server messages.
        /// </summary>
        public override string Key { get { return "GameEventHighscore"; } }

        /// <summary>
        /// Values in entry format.
        /// </summary>
        public IEnumerable<GameEventHighscoreEntry> ValuesAsEntries
        {
            get
            {
                // Positions are 1-based and follow row order, so the server's ordering decides
                // ranks.
                int position = 1;

                // Evaluated lazily on each enumeration; positions restart at 1 every time it is
                // iterated.
                foreach (object[] raw in Data.Values)
                {
                    yield return new GameEventHighscoreEntry(position++, raw);
                }
            }
        }

        public override void Execute()
        {
            // Raises the static event only when a handler is subscribed.
            if (OnEvent != null) OnEvent(this);
        }
    }
}
