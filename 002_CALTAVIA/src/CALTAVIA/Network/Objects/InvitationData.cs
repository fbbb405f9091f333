/*
 * Plain invitation record with sender, read and expiry values.
 */
namespace CALTAVIA.Network.Objects {
    public class InvitationData {
        
        public string Id;
        public string AllianceName;
        public MessageSender Sender;
        public long Read;
        public long Expires;
        
    }
    
}
