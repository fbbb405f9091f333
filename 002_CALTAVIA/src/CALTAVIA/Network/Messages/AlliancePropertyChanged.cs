/*
 * Describes one alliance property change, the player behind it, and the new and old values as
 * strings. It forwards the message to the static OnEvent subscribers on Execute.
 */
namespace CALTAVIA.Network.Messages {
    public class AlliancePropertyChanged : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AlliancePropertyChanged";
            }
        }

        public delegate void EventHandler(AlliancePropertyChanged data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public long PlayerId;
            public string PlayerName;
            /// <summary>
            /// All values travel as strings, whatever the property's type.
            /// </summary>
            public string PropertyName;
            public string NewValue;
            public string OldValue;
        }

        public EventData Data;

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
