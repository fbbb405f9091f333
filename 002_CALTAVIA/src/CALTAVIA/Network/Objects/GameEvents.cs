/*
 * Plain data holders for game-event payloads: extra box rewards, timed server-wide modifier
 * effects with per-language titles, an event scope enum and one highscore row.
 * GameEventHighscoreEntry keeps its row as an untyped object array and reads every field by fixed
 * position, so the array's order is its contract.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Objects
{
    
    public class GameEventServerRewards
    {
        public int extraBoxes;
        public int extraBoxLevel;
        public ResourceType extraBoxType;
    }

    public class GameEventServerEffects
    {
        public int DurationHours;
        public Dictionary<string, string> TitleI18n;
        public Dictionary<ModifierType, Double> Effects;
    }

    public enum GameEventClassType
    {
        player,
        alliance,
        server
    }

    public class GameEventHighscoreEntry
    {
        public int Position;
        /// <summary>
        /// Index 0 is the id, 1 the name, 2 the points, 3 the alliance id and 4 the alliance name.
        /// A shorter array makes the matching getter throw IndexOutOfRangeException, and a
        /// non-string in slot 1 or 4 throws InvalidCastException.
        /// </summary>
        public object[] Values;

        public GameEventHighscoreEntry(int position, object[] values)
        {
            Position = position;
            Values = values;
        }

        public long Id
        {
            get
            {
                // Convert.ToInt64 accepts any boxed numeric type, so an int or a double from
                // deserialization both work. A null slot yields 0.
                return Convert.ToInt64(Values[0]);
            }
        }

        public string Name
        {
            get
            {
                return (string)Values[1];
            }
        }

        public long Points
        {
            get
            {
                return Convert.ToInt64(Values[2]);
            }
        }

        public long AllianceId
        {
            get
            {
                return Convert.ToInt64(Values[3]);
            }
        }

        public string AllianceName
        {
            get
            {
                return (string)Values[4];
            }
        }
    }
    
    

}
