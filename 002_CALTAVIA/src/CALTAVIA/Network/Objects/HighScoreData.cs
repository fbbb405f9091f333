/*
 * Tracks one highscore list for a type and region: it starts unknown, Refresh marks it pending and
 * sends a GetHighScore request through the GameApi client, and Update copies in realtime records
 * and marks it ready.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

namespace CALTAVIA.Network.Objects
{
    public class HighScoreData
    {
        public HighScoreType Type;
        public string Region;
        public HighScoreStatus Status;
        public HighScoreRecord[] Records;
        public long Snapshot;
        public string DataHash;

        private GameApi Api;

        public HighScoreData(HighScoreType type, string region, GameApi api)
        {
            Type = type;
            Region = region;
            Api = api;
            Status = HighScoreStatus.unknown;
        }

        public void Refresh()
        {
            // Only a list that was never loaded changes status, so a ready list stays ready while
            // a later request is outstanding.
            if (Status == HighScoreStatus.unknown)
            {
                Status = HighScoreStatus.pending;
            }
            Api.Client.Send(new GetHighScore(Type, Region));
        }

        public void Update(HighscoreRealtime.EventData data)
        {
            Records = data.Records;
            Snapshot = data.Snapshot;
            // DataHash is the snapshot number as text, so two updates with the same Snapshot give
            // equal hashes.
            DataHash = data.Snapshot.ToString();
            Status = HighScoreStatus.ready;
        }
    }
}
