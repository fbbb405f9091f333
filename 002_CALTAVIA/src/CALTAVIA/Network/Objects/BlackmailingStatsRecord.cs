/*
 * Pairs a date with an rss array; BlackmailingStats sends one for In and one for Out.
 */
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Objects
{
    public class BlackmailingStatsRecord 
    {
        public long Date;

        public long[] Rss;
    }
}
