/*
 * Server event "HighscoreRealtime" carrying, for one HighScoreType and region, a Snapshot value
 * and its HighScoreRecord entries. Json.NET fills Data during GameMessageFactory.Parse, and
 * Execute forwards the message to the static OnEvent subscribers, if any.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class HighscoreRealtime : GameEventMessage
    {
        public class EventData
        {
            public HighScoreType Type;
            public string Region;
            public long Snapshot;
            public HighScoreRecord[] Records;
        }

        public EventData Data;

        public delegate void EventHandler(HighscoreRealtime data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HighscoreRealtime"; }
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
