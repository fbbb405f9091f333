/*
 * Server event "Announcement" carrying a MessageAnnouncement. GameMessageFactory selects it by
 * this Key, and Execute hands it to each OnEvent subscriber.
 */
using CALTAVIA.Network.Objects;

namespace CALTAVIA.Network.Messages
{
    public class Announcement : GameEventMessage
    {
        public MessageAnnouncement Data;

        public delegate void EventHandler(Announcement data);

        public static event EventHandler OnEvent;

        public override string Key
        {
            get { return "Announcement"; }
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
