/*
 * Plain data naming a sender by label, player id and alliance id.
 */
namespace CALTAVIA.Network.Objects
{
    public class MessageSender
    {
        public string Label;
        public long PlayerId;
        public long AllianceId;
    }
}
