/*
 * Holds one boost as sent in BoostAdded and derives its remaining time, category flags and item
 * definition from End and Key on each read.
 */
using System;
using System.Linq;
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Objects
{
    public class PlayerBoost
    {
        public int Id;

        public string Key;

        public long Start;

        public long End;

        /// <summary>
        /// Building dispatched to speed-up
        /// </summary>
        public string Dispatched;

        public int SecondsLeft
        {
            get
            {
                long seconds;
                long time = GameApi.Instance.GetServerTime();
                // The difference is divided by 1000 and truncated toward zero: End 65,500 ahead of
                // server time yields 65, and an expired boost yields a negative count.
                seconds = ((this.End - time) / 1000);
                return (int)seconds;
            }
        }

        public bool IsLegend
        {
            get
            {
                // Key must be non-null here and in IsActiveSkill; both tests are case-sensitive.
                return this.Key.Contains("professional");
            }
        }

        public bool IsActiveSkill
        {
            get
            {
                return this.Key.StartsWith("act_");
            }
        }

        public ItemDefinition Item
        {
            get
            {
                return GameMetaData.FindItem(this.Key);
            }
        }
    }
}
