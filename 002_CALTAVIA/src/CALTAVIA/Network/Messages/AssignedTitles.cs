/*
 * Server event "AssignedTitles" listing the title strings now held by the player with PlayerId.
 * Execute forwards the message to every static OnEvent subscriber and does nothing when none is
 * attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class AssignedTitles : GameEventMessage
    {
        public class EventData
        {
            public long PlayerId;
            public string[] Titles;
        }

        public EventData Data;

        public delegate void EventHandler(AssignedTitles data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "AssignedTitles"; }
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
