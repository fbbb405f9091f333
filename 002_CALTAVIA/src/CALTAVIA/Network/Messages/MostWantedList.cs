/*
 * Carries a list of wanted entries, each with id, name, portrait, power, wanted points, a bounty
 * total and map coordinates, plus a Coequal flag; Execute hands the instance to static OnEvent
 * subscribers.
 */
namespace CALTAVIA.Network.Messages
{
    public class MostWantedList : GameEventMessage
    {
        public class MostWantedEntry
        {
            public long Id;
            public string Name;
            public int Portrait;
            public double Power;
            public double WantedPoints;
            public long BountyTypeAll;
            public int X;
            public int Y;
        }

        public class EventData
        {
            public MostWantedEntry[] Entries;
            public bool Coequal;
        }

        public EventData Data;

        public delegate void EventHandler(MostWantedList data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "MostWantedList"; }
        }

        /// <summary>
        /// Data is not read here, so a null Data or Entries array reaches the handlers as it is.
        /// </summary>
        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
