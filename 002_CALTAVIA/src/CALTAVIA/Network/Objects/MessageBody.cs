/*
 * Plain data for a message's text, sender and Sent time.
 */
namespace CALTAVIA.Network.Objects
{
    public class MessageBody
    {
        public string Id;
        public string Body;
        public MessageSender Sender;
        public long Sent;
    }
}
