/*
 * Builds a withdraw request taking five amounts, one per TYPE_n key, and sends only those that are
 * positive.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace CALTAVIA.Network.Requests {
    // ====================
    // Withdraw gold from Blackmailings.
    // ====================
    public class BlackmailingWithdraw : AbstractRequest { 

        public BlackmailingWithdraw(int type1, int type2, int type3, int type4, int type5)
        {
            // Zero or negative amounts are dropped, so (5, 0, 0, 2, 0) sends only TYPE_1=5 and
            // TYPE_4=2.
            if (type1 > 0) Params["TYPE_1"] = type1;
            if (type2 > 0) Params["TYPE_2"] = type2;
            if (type3 > 0) Params["TYPE_3"] = type3;
            if (type4 > 0) Params["TYPE_4"] = type4;
            if (type5 > 0) Params["TYPE_5"] = type5;
        }

        public string action { get { return "blackmailingWithdraw"; } }
    }
}
