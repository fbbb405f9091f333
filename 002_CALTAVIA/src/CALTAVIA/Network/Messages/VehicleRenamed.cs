/*
 * Carries a vehicle id and its new name. Execute forwards the whole message to every handler on
 * the static OnEvent, skipping the call when no handler is attached.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Messages
{
    public class VehicleRenamed : GameEventMessage
    {
        public EventData Data;

        public delegate void EventHandler(VehicleRenamed data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public long VehicleId;
            public string Name;
        }
        public override string Key
        {
            get { return "VehicleRenamed"; }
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
