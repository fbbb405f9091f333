/*
 * Holds one alliance gift's data and derives its expiry as a fixed span after Created.
 */
using System;

namespace CALTAVIA.Network.Objects {
    public enum AllianceGiftType {
    }

    public class AllianceGiftData {
        
        /// <summary>
        /// 24 * 60 * 60 * 1000 = 86,400,000 ms, one day. It is static and not readonly, so changing
        /// it shifts Expires for every gift.
        /// </summary>
        public static long GIFT_EXPIRE_MS = 24 * 60 * 60 * 1000;
        
        public string Id;
        public int Level;
        public AllianceGiftType Type;
        public string Info;
        public long Created;

        public bool IsNew;
        
        /// <summary>
        /// Computed on each read; Created 1,000 gives Expires 86,401,000.
        /// </summary>
        public long Expires { get {
            return Created + GIFT_EXPIRE_MS;
        }}

        public bool IsExpired(long now) {
            // Strict comparison, so a gift still counts as unexpired when now equals Expires.
            return Expires < now;
        }
    }
}
