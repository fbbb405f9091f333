/*
 * Holds a hero's profile, experience, skill levels, wanted and detention state, and turns its
 * skills into active modifiers: ActiveModifierList looks up each skill in GameMetaData, takes the
 * level matching the stored value and yields that level's ModifierEntry items.
 */
using System.Collections.Generic;

namespace CALTAVIA.Network.Objects
{
    public class HeroData
    {
        public string Name;
        public int Portrait;
        public int Level;
        public long Xp;
        public long LevelXp;
        public long LevelCap;
        public int Points;
        public Dictionary<string, int> Skills;
        public float Wanted;
        public int _WantedPoints;
        public long WantedCap;
        public long Bounty;
        public long DetainedSince;
        public long DetainedUntil;
        public long DetainedSpeedup;
        public string Dispatched;

        public int WantedPoints
        {
            get
            {
                return _WantedPoints;
            }
        }

        public long GetBountyValue()
        {
            return Bounty;
        }

        public IEnumerable<ModifierEntry> ActiveModifierList
        {
            get
            {
                // This is an iterator, so Skills and the metadata are read only when a caller
                // enumerates the result, and any change made to Skills before then is seen.
                foreach (KeyValuePair<string, int> pair in Skills)
                {
                    ResearchLevelDefinition level = GameMetaData.FindHeroSkill(pair.Key).GetLevel(pair.Value);
                    // A level with no definition or no modifier list adds nothing to the sequence.
                    if (level != null && level.Modifiers != null)
                    {
                        foreach (ModifierEntry entry in level.Modifiers)
                        {
                            yield return entry;
                        }
                    }
                }
            }
        }
    }
}
