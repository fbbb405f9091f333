/*
 * Carries a ResourceInfo event with two ints X and Y and a last id and name. Execute hands the
 * message to every subscriber of the static OnEvent.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace CALTAVIA.Network.Messages
{
    public class ResourceInfo : GameEventMessage
    {
        public class EventData
        {
            public int X;
            public int Y;
            public long LastId;
            public string LastName;
        }

        public EventData Data;

        public delegate void EventHandler(ResourceInfo data);
        public static event EventHandler OnEvent;

        public override string Key { get { return "ResourceInfo"; } }
        public override void Execute()
        {
            // The null check skips the call when nothing is subscribed. Because OnEvent is static,
            // each handler receives every ResourceInfo instance.
            if (OnEvent != null)
                OnEvent(this);
        }
    }
}
