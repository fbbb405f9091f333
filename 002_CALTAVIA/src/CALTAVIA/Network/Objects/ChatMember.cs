/*
 * Identifies a chat participant by id and label, with alliance name, id and role, as embedded in
 * chat channel events.
 */
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Objects
{
    public class ChatMember
    {
        public long Id;

        public string Label;

        public string AllianceName;

        public long AllianceId;

        public AllianceRoleType AllianceRole;
    }
}
