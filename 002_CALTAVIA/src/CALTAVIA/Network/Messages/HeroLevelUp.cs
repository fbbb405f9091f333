/*
 * Server event "HeroLevelUp" whose Data holds integer NewValue and OldValue together with Power,
 * Credits and SkillPoints. Execute passes the parsed message to the static OnEvent handlers if any
 * are attached.
 */
namespace CALTAVIA.Network.Messages
{
    public class HeroLevelUp : GameEventMessage
    {
        public class EventData
        {
            public int NewValue;
            public int OldValue;
            public int Power;
            public int Credits;
            public int SkillPoints;
        }

        public EventData Data;

        public delegate void EventHandler(HeroLevelUp data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "HeroLevelUp"; }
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
