/*
 * Carries a replacement token together with an id. Key names the message, and Execute hands the
 * whole message to every subscriber of the static OnEvent, doing nothing when none are attached.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
    public class ReplaceToken : GameEventMessage
    {
        public EventData Data;

        public delegate void EventHandler(ReplaceToken data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public string Token;
            public long Id;
        }
        public override string Key
        {
            get { return "ReplaceToken"; }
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
