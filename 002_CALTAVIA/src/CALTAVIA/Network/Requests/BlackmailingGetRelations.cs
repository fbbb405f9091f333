/*
 * Builds the relations request for one alliance, with optional direction flags.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace CALTAVIA.Network.Requests {
    // ====================
    // Get relations.
    // ====================
    public class BlackmailingGetRelations : AbstractRequest {

        public BlackmailingGetRelations(long allianceId, bool incoming, bool outgoing) {
            Params["allianceId"] = allianceId;
            // Each flag is sent only when true; with both false only allianceId goes out.
            if (incoming) Params["in"] = true;
            if (outgoing) Params["out"] = true;
            
        }

        public string action { get { return "blackmailingRelations"; } }
    }
}
