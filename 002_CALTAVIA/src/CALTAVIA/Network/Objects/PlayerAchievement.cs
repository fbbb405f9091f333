/*
 * Holds one achievement row and derives display strings from it: a translation key, a localized
 * text formatted with Value and Type, and a list of rewards. The seven reward amounts, Type_1 to
 * Type_5, Xp and Power, count only when above zero. GetRewardLength and RewardList apply the same
 * tests, so the count matches the list size.
 */
namespace CALTAVIA.Network.Objects
{
    using System.Collections.Generic;

    public class PlayerAchievement
    {
        public int Id;
        public int Priority;
        public string Category;
        public string Category2;
        public string Key;
        public string Type;
        public int Value;
        public int Type_1;
        public int Type_2;
        public int Type_3;
        public int Type_4;
        public int Type_5;
        public int Xp;
        public int Power;

        public string TranslationKey
        {
            // The parts are joined with underscores: Category2 "a", Key "b" and Type "c" give
            // "mission_a_b_c".
            get { return "mission_" + Category2 + "_" + Key + "_" + Type; }
        }

        public string DisplayText
        {
            get
            {
                // Uses a dotted prefix, unlike TranslationKey, and passes Value and Type as format
                // arguments.
                return GarnetecLocalization.GetFormattedValue(string.Format("mission.{0}_{1}", Category2, Key), Value,
                    Type);
            }
        }

        /// <summary>
        /// Example: Type_1 50, Xp 10 and the rest 0 give 2.
        /// </summary>
        public int GetRewardLength()
        {
            int length = 0;
            if (Type_1 > 0)
                length++;
            if (Type_2 > 0)
                length++;
            if (Type_3 > 0)
                length++;
            if (Type_4 > 0)
                length++;
            if (Type_5 > 0)
                length++;
            if (Xp > 0)
                length++;
            if (Power > 0)
                length++;

            return length;
        }

        public Dictionary<string, string> RewardList()
        {
            // Keyed by the formatted text, with the reward code as the value; Dictionary.Add
            // throws if two rewards format to the same text.
            Dictionary<string, string> l = new Dictionary<string, string>();
            if (Type_1 > 0)
                l.Add(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_1", Type_1), "TYPE_1");

            if (Type_2 > 0)
                l.Add(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_2", Type_2), "TYPE_2");

            if (Type_3 > 0)
                l.Add(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_3", Type_3), "TYPE_3");

            if (Type_4 > 0)
                l.Add(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_4", Type_4), "TYPE_4");

            if (Type_5 > 0)
                l.Add(GarnetecLocalization.GetFormattedValue("item.resourcePackage_TYPE_5", Type_5), "TYPE_5");

            if (Xp > 0)
                l.Add(GarnetecLocalization.GetFormattedValue("ui.reward_xp", Xp), "HeroXp");

            if (Power > 0)
                l.Add(GarnetecLocalization.GetFormattedValue("ui.reward_power", Power), "Power");

            return l;
        }
    }
}
