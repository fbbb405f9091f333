/*
 * Represents one highscore row, and ConvertFromEventEntry builds one from a game event entry by
 * copying id, names, alliance and position, putting the entry's Points into Power and setting
 * EventEntry to true.
 */
namespace CALTAVIA.Network.Objects
{
    public class HighScoreRecord
    {
        public long PlayerId;
        public string PlayerName;
        public long AllianceId;
        public string AllianceName;
        public int MemberCount;
        public int Position;
        public int LastPosition;
        public long Power;
        public long DeltaPower;
        public bool EventEntry;

        public static HighScoreRecord ConvertFromEventEntry(GameEventHighscoreEntry entry)
        {
            // MemberCount, LastPosition and DeltaPower are not set here and stay zero.
            return new HighScoreRecord
            {
                PlayerId = entry.Id,
                PlayerName = entry.Name,
                AllianceId = entry.AllianceId,
                AllianceName = entry.AllianceName,
                Position = entry.Position,
                Power = entry.Points,
                EventEntry = true
            };
        }
    }
}
