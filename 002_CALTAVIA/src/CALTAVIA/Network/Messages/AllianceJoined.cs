/*
 * Reports an alliance's id and name and a role. On Execute it passes the message to every static
 * OnEvent subscriber, and it does nothing when none is registered.
 */
namespace CALTAVIA.Network.Messages {
    public class AllianceJoined : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AllianceJoined";
            }
        }

        public delegate void EventHandler(AllianceJoined data);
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
