/*
 * Plain data record describing a blackmailing relation with an alliance: its kind, date, label,
 * tax, message and whether it was accepted.
 */
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Objects
{
    public class BlackmailingRelation 
    {
        public string Id;
        public string Kind;
        public long Date;
        public long AllianceId;
        public string Label;
        public int Tax;
        public string Message;
        public bool Accepted;
    }
}
