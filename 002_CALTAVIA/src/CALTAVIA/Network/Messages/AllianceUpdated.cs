/*
 * Carries an alliance's id, name and a role in the same shape as AllianceJoined's payload. On
 * Execute it forwards the message to the static OnEvent subscribers, if any exist.
 */
namespace CALTAVIA.Network.Messages {
    public class AllianceUpdated : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AllianceUpdated";
            }
        }

        public delegate void EventHandler(AllianceUpdated data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public long Id;
            public string Name;
            public AllianceRoleType Role;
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
