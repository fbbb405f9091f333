/*
 * Builds the withdrawal log request, and each filter is sent only when positive.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace CALTAVIA.Network.Requests {
    // ====================
    // Get the withdrawal log.
    // ====================
    public class BlackmailingGetWithdrawLog : AbstractRequest {

        public BlackmailingGetWithdrawLog(long after, int days) {
            // 0 or negative omits the key; after=0, days=7 sends just days.
            if (after > 0) Params["after"] = after;
            if (days > 0) Params["days"] = days;
        }

        public string action { get { return "blackmailingWithdrawalLog"; } }
    }
}
