/*
 * Turns an achievement event whose rows arrive as untyped object arrays into PlayerAchievement
 * objects and hands each one to the static OnEvent subscribers. Execute reads Data, which must be
 * set before it runs. It raises one event per row in Buffer, or a single event with null when
 * Buffer is absent, and does nothing when no handler is subscribed.
 */
namespace CALTAVIA.Network.Messages
{
	using CALTAVIA.Network.Objects;

    public class AchievementDetails : GameEventMessage
    {
        public override string Key
        {
            get
            {
                return "AchievementDetails";
            }
        }

        public delegate void EventHandler(long serverTime, PlayerAchievement data);
        /// <summary>
        /// Static, so every handler subscribed here receives rows from all AchievementDetails
        /// instances.
        /// </summary>
        public static event EventHandler OnEvent;

        public class EventData
        {
            public string Category;
            public long SequenceId;
            public object[][] Buffer;
        }

        public EventData Data;

        public override void Execute()
        {
            if (OnEvent != null)
            {
                if (Data.Buffer != null)
                {
                    foreach (var v in Data.Buffer)
                    {

                        // SequenceId is passed as the serverTime argument. Each row needs at least
                        // 12 entries. When a row has no 13th entry, Priority falls back to the Id
                        // in v[0], so a 12-entry row with v[0] = 7 gets Priority 7.
                        OnEvent(Data.SequenceId, new PlayerAchievement()
                        {
                            Id = System.Convert.ToInt32(v[0]),
                            Category = Data.Category,
                            Key = (string)v[1],
                            Type = (string)v[2],
                            Value = System.Convert.ToInt32(v[3]),
                            Type_1 = System.Convert.ToInt32(v[4]),
                            Type_2 = System.Convert.ToInt32(v[5]),
                            Type_3 = System.Convert.ToInt32(v[6]),
                            Type_4 = System.Convert.ToInt32(v[7]),
                            Type_5 = System.Convert.ToInt32(v[8]),
                            Xp = System.Convert.ToInt32(v[9]),
                            Power = System.Convert.ToInt32(v[10]),
                            Category2 = (string)v[11],
                            Priority = v.Length < 13 ? System.Convert.ToInt32(v[0]) : System.Convert.ToInt32(v[12])
                        });
                    }
                }
                else
                {
                    // A missing Buffer still notifies subscribers, with null in place of an
                    // achievement.
                    OnEvent(Data.SequenceId, null);
                }
            }
        }
    }
}
