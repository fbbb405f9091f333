/*
 * Server event "IncomingTroopsDetails" whose Data is an untyped dictionary from string keys to
 * objects, so handlers must read the values themselves. Execute raises the static OnEvent when it
 * has subscribers.
 */
using System.Collections.Generic;

namespace CALTAVIA.Network.Messages
{
    public class IncomingTroopsDetails : GameEventMessage
    {
        public Dictionary<string, object> Data;

        public delegate void EventHandler(IncomingTroopsDetails data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "IncomingTroopsDetails"; }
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
