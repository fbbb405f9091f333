/*
 * Server event "Junkyards" whose Data is an array of Junkyard objects. Execute forwards the
 * message to each static OnEvent subscriber, if any.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class Junkyards : GameEventMessage
    {
        public Junkyard[] Data;

        public delegate void EventHandler(Junkyards data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "Junkyards"; }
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
