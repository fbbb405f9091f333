/*
 * Delivers a resource transfer game event, raising the static OnEvent with the whole message.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class ResourceTransferInfo : GameEventMessage
    {
        public EventData Data;

        public static event EventHandler OnEvent;

        public override string Key
        {
            get
            {
                return "ResourceTransferInfo";
            }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }

        /// <summary>
        /// Plain fields that are set outside this class; nothing here fills or checks them, so Name
        /// and Tax may be null.
        /// </summary>
        public class EventData
        {
            public int X;
            public int Y;
            public long Id;
            public string Name;
            public int[] Tax;
        }

        public delegate void EventHandler(ResourceTransferInfo data);
    }
}
