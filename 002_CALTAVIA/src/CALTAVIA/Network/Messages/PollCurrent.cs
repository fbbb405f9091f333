/*
 * Delivers an array of PollData with an Update flag to static OnEvent subscribers; whether each
 * poll is active is judged later by its own checks against a time the caller passes in.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class PollCurrent : GameEventMessage
    {
        public class EventData
        {
            public bool Update;
            public PollData[] Polls;
        }

        public EventData Data;

        public delegate void EventHandler(PollCurrent data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "PollCurrent"; }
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
