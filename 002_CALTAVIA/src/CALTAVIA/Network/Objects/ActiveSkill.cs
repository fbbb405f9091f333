/*
 * Holds one skill's state as timestamps and answers cooldown and active checks against the server
 * time from GameApi when no time is passed. Level reads the skill's entry in
 * GameApi.Instance.Research by Key.
 */
namespace CALTAVIA.Network.Objects
{
    public class ActiveSkill
    {
        public string Key;
        public long Cooldown;
        public long Unlocked;
        public long Active;
        public long[] Protected;

        /// <summary>
        /// Passing -1, the default, makes the check use the current server time.
        /// </summary>
        public bool IsOnCooldown(long now = -1)
        {
            if (now == -1)
            {
                now = GameApi.Instance.GetServerTime();
            }
            return Cooldown > now;
        }

        public int GetCooldownRemaining(long now = -1)
        {
            if (now == -1)
            {
                now = GameApi.Instance.GetServerTime();
            }
            // The difference is clamped at zero and divided by 1000 with truncation: Cooldown
            // 10500 and now 6000 give 4.
            return (int)System.Math.Max(0L, (Cooldown - now) / 1000L);
        }

        public bool IsActive(long now = -1)
        {
            if (now == -1)
            {
                now = GameApi.Instance.GetServerTime();
            }
            // Active 0 means inactive, any negative value means active with no end, and a positive
            // value means active until that time.
            return Active != 0 && (Active < 0 || Active > now);
        }

        public int Level
        {
            get
            {
                int level = 0;
                // The lookup's success flag is ignored; level holds whatever TryGetValue wrote.
                GameApi.Instance.Research.TryGetValue(Key, out level);
                return level;
            }
        }
    }
}
