/*
 * Gives a timed event a Start and End in milliseconds and derives its state from
 * GameApi.Instance.GetServerTime, which each property reads afresh on every access.
 */
namespace CALTAVIA.Network.Objects
{
    public class GameEventBase
    {
        public long Start;
        public long End;

        public bool IsFutureEvent
        {
            get
            {
                return Start > GameApi.Instance.GetServerTime();
            }
        }

        public int SecondsLeft
        {
            get
            {
                long now = GameApi.Instance.GetServerTime();
                // Counts down to Start while it lies ahead, otherwise to End: now 10,000 and End
                // 70,500 give 60 seconds.
                return (int)(((Start > now) ? (Start - now) : (End - now)) / 1000L);
            }
        }
    }
}
