using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Objects
{
    
    /// <summary>
    /// Extra boxes given as an event reward, with their level and resource type.
    /// </summary>
    public class GameEventServerRewards
    {
        public int extraBoxes;
        public int extraBoxLevel;
        public ResourceType extraBoxType;
    }

    public class GameEventServerEffects
    {
        /// <summary>
        /// Effect values are doubles keyed by modifier; titles are keyed by language.
        /// </summary>
        public int DurationHours;
        public Dictionary<string, string> TitleI18n;
        public Dictionary<ModifierType, Double> Effects;
    }
    
    

}
