/*
 * Wraps a CALTAVIA.Network.Objects.AllianceDetails payload in Data and forwards this message to
 * the static OnEvent subscribers on Execute.
 */
namespace CALTAVIA.Network.Messages {
	using CALTAVIA.Network.Objects;

    public class AllianceDetails : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AllianceDetails";
            }
        }

        public delegate void EventHandler(AllianceDetails data);
        public static event EventHandler OnEvent;

        /// <summary>
        /// Fully qualified because this message class has the same name, AllianceDetails.
        /// </summary>
        public CALTAVIA.Network.Objects.AllianceDetails Data;

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
