/*
 * Delivers an array of PaymentProduct offers with an Expires value to static OnEvent subscribers;
 * Execute invokes them synchronously with this instance and skips the call when no handler is
 * subscribed.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class PaymentProducts : GameEventMessage
    {
        public class EventData
        {
            public PaymentProduct[] Products;
            public long Expires;
        }

        public EventData Data;

        public delegate void EventHandler(PaymentProducts data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "PaymentProducts"; }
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
