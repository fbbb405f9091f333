/*
 * Plain data for one announcement with a Read flag and ValidFrom time.
 */
namespace CALTAVIA.Network.Objects
{
    public class MessageAnnouncement
    {
        public long Id;
        public string Subject;
        public string Message;
        public bool Read;
        public long ValidFrom;
    }
}
