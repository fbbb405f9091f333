/*
 * Delivers a map from ModifierType to a double value, so each modifier type appears at most once,
 * and hands the instance to static OnEvent subscribers when Execute runs.
 */
using System.Collections.Generic;

namespace CALTAVIA.Network.Messages
{
    public class ServerModifiers : GameEventMessage
    {
        public class EventData
        {
            public Dictionary<ModifierType, double> Modifiers;
        }

        public EventData Data;

        public delegate void EventHandler(ServerModifiers data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "ServerModifiers"; }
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
