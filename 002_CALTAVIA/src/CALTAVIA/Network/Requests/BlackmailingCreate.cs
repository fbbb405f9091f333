/*
 * Builds the create request: alliance id and tax rate are always sent, and the message is
 * optional.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace CALTAVIA.Network.Requests {
    // ====================
    // Create a blackmailing.
    // ====================
    public class BlackmailingCreate : AbstractRequest { 

        public BlackmailingCreate(long allianceId, int taxRate, String message)
        {
            Params["allianceId"] = allianceId;
            Params["taxRate"] = taxRate;
            // A null or empty message leaves the key out entirely instead of sending an empty
            // value.
            if (!String.IsNullOrEmpty(message)) Params["message"] = message;
        }

        public string action { get { return "blackmailingCreate"; } }
    }
}
