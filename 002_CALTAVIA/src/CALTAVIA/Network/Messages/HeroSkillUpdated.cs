/*
 * Server event "HeroSkillUpdated" naming one skill by its Key string, with new and old integer
 * values. Execute passes the message to every static OnEvent subscriber, skipping the call when
 * there are none.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroSkillUpdated : GameEventMessage
    {
        public class EventData
        {
            public string Key;
            public int NewValue;
            public int OldValue;
        }

        public EventData Data;

        public delegate void EventHandler(HeroSkillUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroSkillUpdated"; }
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
