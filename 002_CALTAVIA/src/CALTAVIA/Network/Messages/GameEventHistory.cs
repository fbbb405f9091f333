/*
 * Server event "GameEventHistory" carrying an array of past game events, each with an id, key,
 * class, End value and raw score rows. Execute forwards the message to the static OnEvent
 * subscribers.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class GameEventHistory : GameEventMessage
    {
        public class EventData
        {
            public long Id;
            public string EventKey;
            public GameEventClassType EventClass;
            public long End;
            public object[][] Values;

            /// <summary>
            /// Lazily wraps each raw row in a GameEventHighscoreEntry ranked by row order. The
            /// first row gets position 1, the second gets 2, and so on, and each new enumeration
            /// starts again at 1.
            /// </summary>
            public IEnumerable<GameEventHighscoreEntry> ValuesAsEntries
            {
                get
                {
                    int position = 1;
                    foreach (object[] raw in Values)
                    {
                        yield return new GameEventHighscoreEntry(position++, raw);
                    }
                }
            }
        }

        public EventData[] Data;

        public delegate void EventHandler(GameEventHistory data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "GameEventHistory"; }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
