/*
 * Carries a title assignment as an Id string, a TitleIndex and two player ids, EligiblePlayerId
 * and PlayerId; Execute forwards the instance to every static OnEvent subscriber, or does nothing
 * if there are none.
 */
namespace CALTAVIA.Network.Messages
{
    public class TitleAssigned : GameEventMessage
    {
        public class EventData
        {
            public string Id;
            public long EligiblePlayerId;
            public int TitleIndex;
            public long PlayerId;
        }

        public EventData Data;

        public delegate void EventHandler(TitleAssigned data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "TitleAssigned"; }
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
