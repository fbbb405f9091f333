/*
 * Builds the stats request, which carries no parameters, only its action name.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace CALTAVIA.Network.Requests {
    // ====================
    // Get the blackmailing stats.
    // ====================
    public class BlackmailingGetStats : AbstractRequest {

        public BlackmailingGetStats() {
        }

        public string action { get { return "blackmailingStats"; } }
    }
}
