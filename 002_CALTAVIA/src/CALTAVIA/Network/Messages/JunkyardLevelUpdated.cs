/*
 * Server event "JunkyardLevelUpdated" giving a junkyard's long Id and its integer Level. Execute
 * forwards the parsed message to every handler on the static OnEvent, when there is one.
 */
namespace CALTAVIA.Network.Messages
{
    public class JunkyardLevelUpdated : GameEventMessage
    {
        public class EventData
        {
            public long Id;
            public int Level;
        }

        public EventData Data;

        public delegate void EventHandler(JunkyardLevelUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "JunkyardLevelUpdated"; }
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
