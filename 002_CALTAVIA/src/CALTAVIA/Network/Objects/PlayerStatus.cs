/*
 * Data holders for player, alliance, city, building, task and reward state, mostly public fields
 * with no behaviour. The few methods derive values from them. AllianceStatus splits a "[tag] name"
 * string into its two parts. AllianceDetails and PlayerTask read GameApi.Instance for endgame
 * goals, server time and alliance membership. BuildingTask reads a task's Params array, and
 * RewardData adds localized reward entries to a dictionary the caller owns.
 */
using CALTAVIA.Network.Messages;
using System;

namespace CALTAVIA.Network.Objects {

	public class PlayerStatus {
        public float Type1;
        public long Type1Time;
        public float Type2;
        public long Type2Time;
        public float Type3;
        public long Type3Time;
        public float Type4;
        public long Type4Time;
        public float Type5;
        public long Type5Time;

        public int Upkeep;
        public int Loyalty;
        public int HelpCount;
        public long HelpTime;
        public long Power;
        public int Credits;
        public int EqPoints;
        public int EqCount;
        public long EqTime;
        public int Chips;
        public int InjuredCount;
        public long VipPointsTime;
        public int VipStreak;
        public int VipPoints;
        public int VipLevel;
        public long VipActive;
        public float Money;
        public long MoneyTime;
        public int Soldiers;
        public long NextPresent;
	}

    public class AllianceStatus
    {
        public long Id;
        private string _Tag;
        private string _Name;
        public CALTAVIA.Network.Messages.AllianceRoleType Role;
        public int Tax;

        /// <summary>
        /// The setter parses "[tag] name", so "[ABC] Wolves" gives Tag "ABC" and Name "Wolves". The
        /// get returns only the name part, not the string that was set.
        /// </summary>
        public string Name
        {
            set
            {
                // Both parts are cleared first, so a null or non-matching value leaves Tag and
                // Name null.
                _Tag = _Name = null;
                if (value != null)
                {
                    // The first group is greedy: "[A] [B] C" gives Tag "A] [B" and Name "C".
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^\\[(.*)\\] (.*)$");
                    System.Text.RegularExpressions.Match match = reg.Match(value);
                    if (match.Success)
                    {
                        _Tag = match.Groups[1].Value;
                        _Name = match.Groups[2].Value;
                    }
                }
            }
            get
            {
                return _Name;
            }
        }
        public string Tag { get { return _Tag; } }
        /// <summary>
        /// Rebuilt from the parsed parts; with both null it yields "[] ".
        /// </summary>
        public string Label { get { return "[" + _Tag + "] " + _Name; } }

        /// <summary>
        /// Only a positive Id counts as valid; 0 or a negative Id does not.
        /// </summary>
        public bool Valid { get { return Id > 0; } }
    }

    public class WithdrawData
    {
        public int WdAmt;
        public long WdRst;
    }

    public class AllianceMember
    {
        public long Id;
        public string Name;
        public AllianceRoleType Role;
        public long Power;
        public int X;
        public int Y;
        public RetentionActiveType Active;
        public bool CanSendRss;
        public bool RssDenied;
        public int WorldId;
        public long Holiday;

        public enum RetentionActiveType { UNKNOWN, NEW, INACTIVE, ACTIVE };
    }

    public class AllianceDetails
    {
        public long Id;
        public int WorldId;
        public string Tag;
        public string Name;
        public long Power;
        public string Motd;
        public string Description;
        public JoinModeType JoinMode;
        public System.Collections.Generic.List<AllianceMember> Members;
        public System.Collections.Generic.Dictionary<int, int> EndgameLevels;
        /// <summary>
        /// -1 is the default before a retention window is set.
        /// </summary>
        public long RetentionStart = -1;
        public long RetentionEnd = -1;

        /// <summary>
        /// Looks up the goal by key, then reads this alliance's level for that goal's Id. It
        /// returns 1 when the goal is unknown, EndgameLevels is null, or the Id has no entry.
        /// </summary>
        public int EndgameLevel(string key)
        {
            var goal = GameApi.Instance.GetEndgameGoal(key);
            var level = 1;
            int found;
            if (goal != null && EndgameLevels != null && EndgameLevels.TryGetValue(goal.Id, out found))
                level = found;
            return level;
        }
    }
    
    public class PlayerCity {
        public int X, Y;
        public long Shield;
        public bool Holiday;
        public int WorldId;
    }

    public class PlayerBuilding
    {
        public class SlotEntry
        {
            public int Slot;
            public string Key;
            public long Boost;
        }

        public long Id;
        public string Type;
        public int Level;
        public int Slot;
        public string Name;
        public string Dispatched;
        public SlotEntry[] Equipment;
    }

    public class PlayerTask
    {
        public long Id;
        public string Type;
        public long Start;
        public long Speedup;
        public long End;
        public object[] Params;
        public string HelpId;

        /// <summary>
        /// Subtracts the speedup and the current server time from End and divides by 1000, treating
        /// the times as milliseconds. With End 100000, Speedup 20000 and server time 50000, it
        /// returns 30. Integer division truncates, and the result is negative once the task is
        /// overdue.
        /// </summary>
        public int GetRemainingSeconds()
        {
            return (int)((this.End - this.Speedup - GameApi.Instance.GetServerTime()) / 1000);
        }

        public bool PlayerCanRequestHelp
        {
            // True only when no help has been requested yet, the task type is one of three, and
            // GameApi reports an alliance.
            get { return string.IsNullOrEmpty(HelpId) && (Type == "UpgradeBuilding" || Type == "Research" || Type == "RecoverUnits") && GameApi.Instance.Alliance != null; }
        }
    }

    public class BuildingTask
    {
        public int BuildingId;
        public int ToLevel;
        /// <summary>
        /// Params[0] is the building id and Params[1] the target level; fewer than two entries
        /// throws.
        /// </summary>
        public BuildingTask(object[] param)
        {
            BuildingId = Convert.ToInt32(param[0]);
            ToLevel = Convert.ToInt32(param[1]);
        }

        public static BuildingTask Cast(PlayerTask playerTask)
        {
            return new BuildingTask(playerTask.Params);
        }
    }

    public enum RewardType
    {
        RESOURCE,
        ITEM,
        ALLIANCE_GIFT,
        CASINO_UNLOCK,
        MISC,
        STATUS
    }

    [Serializable]
    public class RewardData
    {
        public RewardType Type;
        public string Key;
        public int Value;
        /// <summary>
        /// The dictionary key is the localized text and the value is the resource key.
        /// Dictionary.Add throws on a duplicate key, so two rewards that format to the same text
        /// cannot both be added. Types other than RESOURCE and STATUS add nothing.
        /// </summary>
        public void AddTo(System.Collections.Generic.Dictionary<string, string> rewards)
        {
            if (this.Type == RewardType.RESOURCE)
            {
                switch (this.Key)
                {
                    case "XP": rewards.Add(GarnetecLocalization.GetFormattedValue("ui.reward_xp", this.Value), "HeroXp"); break;
                    // TYPE_XP is shown exactly like XP.
                    case "TYPE_XP": rewards.Add(GarnetecLocalization.GetFormattedValue("ui.reward_xp", this.Value), "HeroXp"); break;
                    case "POWER": rewards.Add(GarnetecLocalization.GetFormattedValue("ui.reward_power", this.Value), "Power"); break;
                    // Any other resource key gets its text from "item.resourcePackage_" plus the
                    // key.
                    default: rewards.Add(GarnetecLocalization.GetFormattedValue("item.resourcePackage_" + this.Key, this.Value), this.Key); break;
                }
            }
            if (this.Type == RewardType.STATUS)
            {
                // Unlike RESOURCE, there is no default branch, so other status keys are ignored.
                switch (this.Key)
                {
                    case "XP": rewards.Add(GarnetecLocalization.GetFormattedValue("ui.reward_xp", this.Value), "HeroXp"); break;
                    case "TYPE_XP": rewards.Add(GarnetecLocalization.GetFormattedValue("ui.reward_xp", this.Value), "HeroXp"); break;
                    case "POWER": rewards.Add(GarnetecLocalization.GetFormattedValue("ui.reward_power", this.Value), "Power"); break;
                }
            }
        }
    }
}
