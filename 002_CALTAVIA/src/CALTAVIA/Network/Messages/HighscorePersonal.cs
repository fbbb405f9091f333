/*
 * Server event "HighscorePersonal" with a region string and raw rows held as arrays of objects in
 * Data.Data. Execute forwards the message to each static OnEvent subscriber, or does nothing when
 * none is attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class HighscorePersonal : GameEventMessage
    {
        public class EventData
        {
            public string Region;
            public object[][] Data;
        }

        public EventData Data;

        public delegate void EventHandler(HighscorePersonal data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HighscorePersonal"; }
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
