/*
 * Holds a message's list data without its body: subject, sender, recipient, Sent and Read times,
 * the Replied flag and whether it came from a player or an alliance.
 */
namespace CALTAVIA.Network.Objects
{
    public enum MessageSourceType
    {
        PLAYER,
        ALLIANCE
    }

    public class MessageHeader
    {
        public string Id;
        public string MessageId;
        public string Subject;
        public MessageSender Sender;
        public string Recipient;
        public long RecipientId;
        public long Sent;
        public long Read;
        public bool Replied;
        public MessageSourceType SourceType;
    }
}
