/*
 * Carries only a StoreId string; Execute raises the static OnEvent with this instance, so the
 * handlers, not this class, decide what the refresh for that store does.
 */
namespace CALTAVIA.Network.Messages
{
    public class PaymentProductsRefresh : GameEventMessage
    {
        public class EventData
        {
            public string StoreId;
        }

        public EventData Data;

        public delegate void EventHandler(PaymentProductsRefresh data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "PaymentProductsRefresh"; }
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
