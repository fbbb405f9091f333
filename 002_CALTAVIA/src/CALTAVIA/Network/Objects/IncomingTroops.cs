/*
 * Describes one troop movement between map positions and worlds, with its timing and progress, and
 * tells whether it arrives from another world.
 */
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Objects
{
    public class IncomingTroops
    {
        public string Id;
        public long PlayerId;
        public long AllianceId;
        public string Name;
        public TroopsType Type;
        public string Intention;
        public ActionType Action;
        public int UnitCount;
        public int X;
        public int Y;
        public int FromX;
        public int FromY;
        public int WorldId;
        public int FromWorldId;
        public long Start;
        public long End;
        public long ProgressTime;
        public double Progress;

        /// <summary>
        /// True only when WorldId is nonzero, differs from FromWorldId and equals the current
        /// world; e.g. WorldId 3, FromWorldId 5 and current world 3 give true.
        /// </summary>
        public bool IsIntruder()
        {
            return WorldId != 0 && WorldId != FromWorldId && WorldId == GameApi.Instance.WorldId;
        }
    }
}
