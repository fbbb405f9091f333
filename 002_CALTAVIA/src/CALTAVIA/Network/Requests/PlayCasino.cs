using System;
using System.Linq;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Data for PlayCasino request.
    /// Request sent to the server when:player wants to start a free casino game
    ///  1/false :: Unlocked. Unusable, cooldown.
    ///  2/true :: Unlocked. Unusable, low RSS.
    ///  3/true :: Unlocked. Unusable, player must contribute.
    ///  4/false :: LOCKED. Unusable, pending requirements.
    ///  5/true :: Unlocked. Unusable, player free spin
    ///  6/false :: LOCKED. Usable, player free spin
    ///  7/false :: Unlocked. Usable, cooldown.
    ///  8/true :: Unlocked. Usable, cooldown.
    ///  9/true :: Unlocked. Usable, low RSS.
    ///  10/true :: Unlocked. Usable, player must contribute.
    ///  11/true :: Unlocked. Usable, cooldown, low RSS.
    ///  12/true :: Unlocked. Usable, cooldown, player must contribute.
    ///  13/true :: Unlocked. Usable, player paid
    ///  14/true :: Unlocked. Usable, low RSS.
    ///  15/true :: Unlocked. Usable, player must contribute.
    ///  16/true :: Unlocked. Usable, low RSS.
    /// Action testing from endpoint: playCasino
    /// </summary>
    public class PlayCasino : AbstractRequest
    {
        /// <summary>
        /// The flag is only sent when true, so leaving it out means a normal-stakes game.
        /// </summary>
        public PlayCasino(bool highStakes)
        {
            if (highStakes)
            {
                // Sent only when set; the server takes a missing key to mean false.
                this.Params["highStakes"] = highStakes;
            }
        }

        public string action
        {
            get
            {
                return "casinoPlay";
            }
        }
    }
}
