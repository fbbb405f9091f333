/*
 * Builds the deposit log request, adding the incoming flag only when it is true.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace CALTAVIA.Network.Requests {
    // ====================
    // Get the deposit log.
    // ====================
    public class BlackmailingGetDepositLog : AbstractRequest {

        public BlackmailingGetDepositLog(bool incoming) {
            // false sends no key at all, not incoming=false.
            if (incoming) Params["incoming"] = true;
        }

        public string action { get { return "blackmailingDepositLog"; } }
    }
}
