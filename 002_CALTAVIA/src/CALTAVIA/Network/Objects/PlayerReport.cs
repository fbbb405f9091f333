/*
 * Models one player report as a single class with optional sections for battles, spying,
 * resources, hero capture, blackmail, shield loss, titles and trade; the data decides which
 * sections are filled. The IsIntruder overloads compare a section's WorldId with the report's own
 * WorldId.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Objects
{
    public class PlayerReport
    {
        /// <summary>
        /// Three known Subject values as constants, to compare against Subject instead of repeating
        /// the literals.
        /// </summary>
        public static class SubjectTypes
        {
            public const string attacker = "attacker";
            public const string spiedTroops = "spiedTroops";
            public const string spyPve = "spyPve";
        }

        /// <summary>
        /// The battle kind; normal is the default zero value, so a report without a battle type set
        /// reads as normal.
        /// </summary>
        public enum BattleTypeType
        {
            normal,
            endgame
        }

        /// <summary>
        /// Figures for one side of a battle: position and world, unit, defense and ally counts with
        /// their losses, a booster count, and Killed and Injured maps keyed by string.
        /// </summary>
        public class BattleReport
        {
            public string Name;
            public int X;
            public int Y;
            public int WorldId;
            public long Units;
            public long UnitsKilled;
            public long UnitsInjured;
            public long Defenses;
            public long DefensesLost;
            public long Allies;
            public long AlliesKilled;
            public int Boosters;
            public Dictionary<string, int> Killed;
            public Dictionary<string, int> Injured;
        }

        /// <summary>
        /// Hero details shared by the HeroCaptured and HeroDetained sections, including wanted
        /// level, bounty and a Detention value.
        /// </summary>
        public class HeroCapturedInfo
        {
            public string Name;
            public int Level;
            public int Portrait;
            public float WantedLevel;
            public long Bounty;
            public int Detention;
        }

        /// <summary>
        /// Spy results on a target: location, level, resources, hero, boosts, buildings, and troop
        /// and trap counts both by name and by type, with totals and a precision value.
        /// </summary>
        public class IntelligenceInfo
        {
            public string Name;
            public string Alliance;
            public int X;
            public int Y;
            public int WorldId;
            public int Level;
            public ResourcesInfo Resources;
            public HeroInfo Hero;
            public string[] Boosts;
            public List<BuildingInfo> Buildings;
            public Dictionary<string, int> Troops;
            public Dictionary<string, int> TroopsTypes;
            public Dictionary<string, int> Traps;
            public Dictionary<string, int> TrapsTypes;
            public int TroopsTotal;
            public int DefenseTotal;
            public int TroopsPrecision;
            public bool HasTraps;

            public class ResourcesInfo
            {
                public long TYPE_1;
                public long TYPE_2;
                public long TYPE_3;
                public long TYPE_4;
                public long TYPE_5;

                /// <summary>
                /// True when any one of the five amounts is positive; if all are zero or negative
                /// it gives false.
                /// </summary>
                public bool HasResources
                {
                    get
                    {
                        return TYPE_1 > 0 || TYPE_2 > 0 || TYPE_3 > 0 || TYPE_4 > 0 || TYPE_5 > 0;
                    }
                }
            }

            public class HeroInfo
            {
                public bool Present;
                public string Name;
                public int Level;
                public int Portrait;
                public float WantedLevel;
                public long Bounty;
            }

            /// <summary>
            /// One building entry with its type, level and Count.
            /// </summary>
            public class BuildingInfo
            {
                public string Type;
                public int Level;
                public int Count;
            }
        }

        /// <summary>
        /// Describes a resource source by its class, type and level.
        /// </summary>
        public class ResourceInfo
        {
            public ResourceClass ResourceClass;
            public ResourceType Type;
            public int Level;
        }

        public class BlackmailingInfo
        {
            public string Name;
            public string LeaderName;
            public int Tax;
            public bool Accepted;
        }

        public class ShieldDroppedInfo
        {
            public string Reason;
            public bool HolidayShield;
            public long Remaining;
            public int X;
            public int Y;
        }

        public class TitleReceivedInfo
        {
            public string Key;
            public long PlayerId;
            public string Name;
        }

        public class TitlesAvailableInfo
        {
            public int Position;
            public int Available;
            public int Assignable;
        }

        public class TradeTargetInfo
        {
            public string Name;
            public int X;
            public int Y;
        }

        public string Id;
        public string Subject;
        public long Created;
        public bool Unread;
        public int WorldId;
        public bool Won;
        public string Unsuccessful;
        public BattleTypeType BattleType;
        public BattleReport AttackerReport;
        public BattleReport DefenderReport;
        public IntelligenceInfo IntelligenceReport;
        public ResourceInfo Resource;
        public bool IsPackage;
        /// <summary>
        /// Gains and losses keyed by ResourceType, so each type holds one amount.
        /// </summary>
        public Dictionary<ResourceType, int> ResourcesGained;
        public Dictionary<ResourceType, int> ResourcesLost;
        public Dictionary<string, int> UnitsReceived;
        public Dictionary<string, int> ItemsReceived;
        /// <summary>
        /// Defaults to -1 rather than zero, so an unset value can be told apart from zero health.
        /// </summary>
        public float HealthRemaining = -1;
        public HeroCapturedInfo HeroCaptured;
        public HeroCapturedInfo HeroDetained;
        public BlackmailingInfo Blackmailing;
        public ShieldDroppedInfo ShieldDropped;
        public TitleReceivedInfo TitleReceived;
        public TitlesAvailableInfo TitlesAvailable;
        public TradeTargetInfo TradeTarget;

        /// <summary>
        /// Checks whether this battle side is in a world other than the report's own.
        /// </summary>
        public bool IsIntruder(BattleReport report)
        {
            return IsIntruder(report.WorldId);
        }

        public bool IsIntruder(IntelligenceInfo report)
        {
            return IsIntruder(report.WorldId);
        }

        /// <summary>
        /// Both ids must be positive and differ; e.g. report world 4 and side world 7 give true,
        /// while a side world of 0 gives false.
        /// </summary>
        private bool IsIntruder(int worldId)
        {
            return worldId > 0 && WorldId > 0 && worldId != WorldId;
        }
    }
}
