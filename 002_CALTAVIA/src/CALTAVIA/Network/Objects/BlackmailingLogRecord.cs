/*
 * Plain data record for one entry of a blackmailing log, as carried in the BlackmailingWithdrawLog
 * event.
 */
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Objects
{
    public class BlackmailingLogRecord 
    {
        public long[] D;

        public long I;

        public string L;

        public long[] R;
    }
}
