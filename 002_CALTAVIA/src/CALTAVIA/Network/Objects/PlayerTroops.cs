/*
 * Holds the client's local state for one troop group. The event-data constructor copies a
 * TroopsAdded payload, and Update later overwrites the fields that a TroopsUpdated payload
 * carries, leaving id, position, intention, boosts, skills, hero flag and target name as first
 * received. Progress and remaining time are computed on each read from the stored timings and
 * GameApi's server time.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Objects
{
    public class PlayerTroops
    {
        public string Id;
        public Dictionary<string, int> Units;
        public object[] Boosts;
        public object[] ActiveSkills;
        public object[] Values;
        public bool HeroPresent;

        public int X;
        public int Y;
        public string Intention;
        public string Action;
        public long Start;
        public long End;
        public double Progress;
        public long ProgressTime;
        public ResourceClass ResourceClass;
        public ResourceType ResourceType;
        public int ResourceValue;
        public int ResourceCapacity;
        public string TargetName;

        public PlayerTroops()
        {
        }

        /// <summary>
        /// Units, Boosts and ActiveSkills are assigned by reference, not copied. A non-null but
        /// unrecognised resource string makes GameObjectUtils throw, so construction fails.
        /// </summary>
        public PlayerTroops(TroopsAdded.EventData data)
        {
            Id = data.Id;
            Units = data.Units;
            Boosts = data.Boosts;
            ActiveSkills = data.ActiveSkills;
            HeroPresent = data.HeroPresent;

            X = data.X;
            Y = data.Y;
            Intention = data.Intention;
            Action = data.Action;
            Start = data.Start;
            End = data.End;
            Progress = data.Progress;
            ProgressTime = data.ProgressTime;

            // A null class or type leaves the enum field at its default value.
            if (data.ResourceClass != null)
            {
                ResourceClass = GameObjectUtils.ParseResourceClass(data.ResourceClass);
            }

            if (data.ResourceType != null)
            {
                ResourceType = GameObjectUtils.ParseResourceType(data.ResourceType);
            }

            ResourceValue = data.ResourceValue;
            ResourceCapacity = data.ResourceCapacity;
            TargetName = data.TargetName;
        }

        /// <summary>
        /// Each call replaces Units with the new dictionary. A null resource string keeps the enum
        /// parsed earlier, while ResourceValue and ResourceCapacity are overwritten on every call.
        /// </summary>
        public void Update(TroopsUpdated.EventData data)
        {
            Units = data.Units;
            Action = data.Action;
            Start = data.Start;
            End = data.End;
            Progress = data.Progress;
            ProgressTime = data.ProgressTime;

            if (data.ResourceClass != null)
            {
                ResourceClass = GameObjectUtils.ParseResourceClass(data.ResourceClass);
            }

            if (data.ResourceType != null)
            {
                ResourceType = GameObjectUtils.ParseResourceType(data.ResourceType);
            }

            ResourceValue = data.ResourceValue;
            ResourceCapacity = data.ResourceCapacity;
        }

        /// <summary>
        /// Gets progress in percents. (0 .. 1)
        /// </summary>
        /// <value>The progress percent.</value>
        public float ProgressPercent
        {
            get
            {
                long serverTime = GameApi.Instance.GetServerTime();
                return GameApi.GetTroopsProgress(Start, End, ProgressTime, Progress, serverTime);
            }
        }

        /// <summary>
        /// Gets time left in seconds.
        /// </summary>
        /// <value>The time left seconds.</value>
        public int TimeLeftSeconds
        {
            get
            {
                // calcStart is the later of Start and ProgressTime, and it cancels out, so the
                // result reduces to (End - serverTime) / 1000. For example, End 100000 and server
                // time 40000 give 60. Convert.ToInt32 rounds halves to even, so 2500 left gives 2,
                // and after End the value turns negative.
                long calcStart = Start <= ProgressTime ? ProgressTime : Start;
                float timeSinceStart = GameApi.Instance.GetServerTime() - calcStart;
                float timeTotal = End - calcStart;
                return Convert.ToInt32((timeTotal - timeSinceStart) / 1000);
            }
        }

        public bool Idling
        {
            get
            {
                // Only the exact, case-sensitive actions DISPATCHED and RETURNING count as moving;
                // any other action, including null, counts as idling.
                if ("DISPATCHED".Equals(Action) || "RETURNING".Equals(Action))
                {
                    return false;
                }

                return true;
            }
        }

        public override string ToString()
        {
            // Reads server time through ProgressPercent and TimeLeftSeconds, so the text changes
            // between calls.
            return string.Format("[PlayerTroops: ProgressPercent={0}, TimeLeftSeconds={1}, Action={2}, X={3}, Y={4}]",
                ProgressPercent, TimeLeftSeconds, Action, X, Y);
        }
    }
}
