/*
 * Builds the request that accepts or cancels one blackmailing; the flag picks the action name and
 * the id is always sent.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace CALTAVIA.Network.Requests {
    // ====================
    // Accept or cancel a blackmailing.
    // ====================
    public class BlackmailingAcceptCancel : AbstractRequest {

        private bool Accept;

        public BlackmailingAcceptCancel(bool accept, string blackmailingId) {
            this.Accept = accept;
            Params["blackmailingId"] = blackmailingId;
        }

        /// <summary>
        /// true gives "blackmailingAccept" and false gives "blackmailingCancel".
        /// </summary>
        public string action { get { return Accept ? "blackmailingAccept" : "blackmailingCancel"; } }
    }
}
