/*
 * Reports that one consent term changed to a new boolean value. Execute passes the message to
 * every subscriber of the static OnEvent, and nothing happens when there are none.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class TermsUpdated : GameEventMessage
    {
        public EventData Data;

        public delegate void EventHandler(TermsUpdated data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            /// <summary>
            /// Uses TermsData.TermsType, the same keys that TermsData.Set accepts.
            /// </summary>
            public CALTAVIA.Network.Objects.TermsData.TermsType Key;
            public bool NewValue;
        }
        public override string Key
        {
            get { return "TermsUpdated"; }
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
