/*
 * Server event "InjuredUnits" with two maps from strings to counts, Units and Recovering. Json.NET
 * fills both when the message is parsed. Execute forwards the message to every handler on the
 * static OnEvent, if any.
 */
using System.Collections.Generic;

namespace CALTAVIA.Network.Messages
{
    public class InjuredUnits : GameEventMessage
    {
        public class EventData
        {
            public Dictionary<string, int> Units;
            public Dictionary<string, int> Recovering;
        }

        public EventData Data;

        public delegate void EventHandler(InjuredUnits data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "InjuredUnits"; }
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
