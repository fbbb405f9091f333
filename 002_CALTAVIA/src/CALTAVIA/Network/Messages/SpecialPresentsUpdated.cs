/*
 * Carries a present Count, an array of Ids and two time values, Timestamp and Anniversary; Execute
 * forwards the instance to static OnEvent subscribers. Count is a separate field, so nothing here
 * keeps it equal to Ids.Length.
 */
namespace CALTAVIA.Network.Messages
{
    public class SpecialPresentsUpdated : GameEventMessage
    {
        public class EventData
        {
            public int Count;
            public string[] Ids;
            public long Timestamp;
            public long Anniversary;
        }

        public EventData Data;

        public delegate void EventHandler(SpecialPresentsUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "SpecialPresentsUpdated"; }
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
