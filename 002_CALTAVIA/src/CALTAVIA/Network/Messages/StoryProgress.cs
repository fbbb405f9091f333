/*
 * Delivers a story progress game event by raising the static OnEvent with the message; its data
 * holds only an Id string, which nothing here checks for null.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class StoryProgress : GameEventMessage
    {
        public EventData Data;

        public static event EventHandler OnEvent;

        public override string Key
        {
            get
            {
                return "StoryProgress";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }

        public class EventData
        {
            public string Id;
        }

        public delegate void EventHandler(StoryProgress data);
    }
}
