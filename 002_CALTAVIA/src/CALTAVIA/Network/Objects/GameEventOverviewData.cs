/*
 * Extends the timed event base with identity, level, points, position and opponent fields, and
 * adds running and expired checks against the server clock, where Start is inclusive and End
 * exclusive.
 */
namespace CALTAVIA.Network.Objects
{
    public class GameEventOverviewData : GameEventBase
    {
        public long Id;
        public string EventKey;
        public int Level;
        public long Points;
        public int Position;
        public int OpponentId;
        public string OpponentName;
        public long OpponentPoints;

        public bool IsRunning
        {
            get
            {
                long now = GameApi.Instance.GetServerTime();
                return Start <= now && End > now;
            }
        }

        public bool IsExpired
        {
            get
            {
                return End <= GameApi.Instance.GetServerTime();
            }
        }
    }
}
