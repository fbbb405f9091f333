/*
 * Delivers a whole set of PlayerQuest entries for one QuestType together with a shared Expires
 * value; Execute hands this instance to every subscriber of the static OnEvent, if there are any.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class QuestPackage : GameEventMessage
    {
        public class EventData
        {
            public QuestType Type;
            public long Expires;
            public PlayerQuest[] Quests;
        }

        public EventData Data;

        public delegate void EventHandler(QuestPackage data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "QuestPackage"; }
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
