/*
 * Reports the new QuestStatusType of one quest, addressed by its QuestType and Index, along with
 * its Task and Expires values; Execute raises the static OnEvent with this instance so subscribers
 * can apply the change.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class QuestStatusUpdate : GameEventMessage
    {
        public class EventData
        {
            public QuestType Type;
            public int Index;
            public long Expires;
            public long Task;
            public QuestStatusType Status;
        }

        public EventData Data;

        public delegate void EventHandler(QuestStatusUpdate data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "QuestStatusUpdate"; }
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
