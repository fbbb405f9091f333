/*
 * Reports a finished quest by QuestType and Index, with an Expires value and a reward map from
 * ResourceType to amount; Execute forwards the instance to static OnEvent subscribers.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class QuestComplete : GameEventMessage
    {
        public class EventData
        {
            public QuestType Type;
            public int Index;
            public long Expires;
            /// <summary>
            /// Keyed by enum, so each resource type holds at most one amount.
            /// </summary>
            public Dictionary<ResourceType, int> Rewards;
        }

        public EventData Data;

        public delegate void EventHandler(QuestComplete data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "QuestComplete"; }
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
