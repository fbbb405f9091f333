/*
 * Delivers the full title state: title names, counts of assigned and assignable titles, an
 * Available array and an Assigned array of long arrays; Execute forwards it to static OnEvent
 * subscribers.
 */
namespace CALTAVIA.Network.Messages
{
    public class TitlesUpdated : GameEventMessage
    {
        public class EventData
        {
            public string Id;
            public long End;
            public string[] Titles;
            public int NumAssigned;
            public int NumAssignable;
            public int[] Available;
            /// <summary>
            /// Jagged array, so each inner array can have its own length.
            /// </summary>
            public long[][] Assigned;
        }

        public EventData Data;

        public delegate void EventHandler(TitlesUpdated data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "TitlesUpdated"; }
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
