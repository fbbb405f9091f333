/*
 * Relays a received Facebook-disconnect message to the static OnEvent handlers when Execute runs.
 * The message carries no payload, so subscribers learn only that it arrived.
 */
using System;

namespace CALTAVIA.Network.Messages
{
    public class FacebookDisconnect : GameEventMessage
    {
        public override string Key { get { return "FacebookDisconnect"; } }

        public static event EventHandler OnEvent;

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
        public delegate void EventHandler(FacebookDisconnect data);
    }
}
