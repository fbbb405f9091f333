/*
 * Server event "HeroSkillPointsUpdated" carrying new and old skill point counts as integers.
 * Execute forwards the message to each handler on the static OnEvent and does nothing when none is
 * attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroSkillPointsUpdated : GameEventMessage
    {
        public class EventData
        {
            public int NewValue;
            public int OldValue;
        }

        public EventData Data;

        public delegate void EventHandler(HeroSkillPointsUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroSkillPointsUpdated"; }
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
