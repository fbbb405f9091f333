using System;

namespace CALTAVIA.Network.Objects
{
    /// <summary>
    /// Endgame coordinates to points definition.
    /// </summary>
    public class EndgameGoal
    {
        /// <summary>
        /// The state of the endgame goal.
        /// </summary>
        public enum EndgameStateType
        {
            /// <summary>
            /// The goal is not being occupied.
            /// </summary>
            VACANT = 0,
            /// <summary>
            /// The goal is being occupied.
            /// </summary>
            OCCUPYING,
            /// <summary>
            /// The goal is occupied.
            /// </summary>
            OCCUPIED,
            /// <summary>
            /// The goal is locked until a specified time.
            /// </summary>
            LOCKED
        }

        /// <summary>
        /// Endgame goal id.
        /// </summary>
        public int    Id;
        /// <summary>
        /// The current state of the endgame goal. Locked goals provide no protection, but are out of use until unlocked.
        /// </summary>
        public EndgameStateType State;
        /// <summary>
        /// The owner of this endgame goal.
        /// </summary>
        public long   Owner;
        /// <summary>
        /// The owners name.
        /// </summary>
        public string OwnerName;
        /// <summary>
        /// Counted endgame goal points.
        /// </summary>
        public int    Count;
        /// <summary>
        /// Counted endgame goal period in days.
        /// </summary>
        public int    Period;
        /// <summary>
        /// State transitions. Occupation start time of the goal.
        /// </summary>
        public long   Since;
        /// <summary>
        /// State transitions. Client time (ms since 1970) to expire occupied state at. This indicates either occupation completion or release time.
        /// </summary>
        public long   Until;
        /// <summary>
        /// State transitions. Progress occupation time in milliseconds. Any additional time remaining will be added to the progress on occupation completion.
        /// </summary>
        public long   Progress;
        /// <summary>
        /// Endgame meta-data key.
        /// </summary>
        public string Key;
        /// <summary>
        /// Galaxy x coordinates.
        /// </summary>
        public int    X;
        /// <summary>
        /// Galaxy y coordinates.
        /// </summary>
        public int    Y;

        /// <summary>
        /// Whether the goal is locked until a certain time in the future.
        /// </summary>
        /// <param name="serverTime">Server time in milliseconds since 1970.</param>
        /// <returns>True if locked.</returns>
        public bool IsLocked(long serverTime)
        {
            // A lock is a VACANT goal whose Until lies in the future; there is no separate stored
            // LOCKED state check here.
            return State == EndgameStateType.VACANT && serverTime < Until;
        }

        /// <summary>
        /// Get the current state of this goal, locked goals return to their unlocked state at unlock time.
        /// </summary>
        /// <param name="serverTime">Server time in milliseconds since 1970.</param>
        /// <returns>The current state of this goal.</returns>
        public EndgameStateType CurrentState(long serverTime)
        {
            // Derives LOCKED on the client from VACANT plus a future Until; once Until passes the
            // goal reads as VACANT again.
            return (State == EndgameStateType.VACANT && serverTime < Until) ? EndgameStateType.LOCKED : State;
        }

        /// <summary>
        /// Get the occupation progress as percentage of total occupation time.
        /// </summary>
        /// <param name="serverTime">Server time in milliseconds since 1970.</param>
        /// <returns>Progress as a percentage of total occupation time.</returns>
        public float ProgressPercent(long serverTime)
        {
            double percent = 0;

            switch (State)
            {
                case EndgameStateType.VACANT:
                {
                    if (serverTime < Until)
                    {
                        // Lock progress from Since to Until; example: Since 0, Until 1000, now 250
                        // gives 25 percent. Once unlocked the percent stays 0.
                        percent = (100 * (((double)serverTime) - ((double)Since)) / (((double)(Until)) - ((double)Since)));
                    }

                    break;
                }

                case EndgameStateType.OCCUPYING:
                {
                    // Earlier progress is added to both the elapsed time and the span. Example:
                    // Progress 500, Since 0, Until 1500, now 500 gives 1000 of 2000, which is 50
                    // percent.
                    percent = (100 * (((double)serverTime) + (Progress) - Since) / (((double)Until) - ((double)Since) + (Progress)));
                    break;
                }

                case EndgameStateType.OCCUPIED:
                {
                    // Fraction of the occupied period elapsed between Since and Until.
                    percent = (100 * (((double)serverTime) - (Since)) / (((double)(Until) - (Since))));
                    break;
                }
            }

            // Clamped to 0..100; LOCKED and unknown states fall through with 0.
            return (float)Math.Max(0, Math.Min(percent, 100));
        }

        /// <summary>
        /// Get the time remaining until the next state transition.
        /// </summary>
        /// <param name="serverTime">Server time in milliseconds since 1970.</param>
        /// <returns>State transition time remaining in milliseconds.</returns>
        public long TimeRemaining(long serverTime)
        {
            // Never negative; returns 0 once the transition time has passed.
            return Math.Max(0, Until - serverTime);
        }

        /// <summary>
        /// Level of the owning alliance in this goal.
        /// </summary>
        public int Level
        {
            get
            {
                int level          = 0;
                int levelPoints    = 0;
                int totalPoints    = 0; // Not required

                EndgameGoalDefinition meta = GameMetaData.Endgame.GetGoal(Key);
                if (meta != null)
                {
                    // Uses the goal's own Count rather than a per-alliance status; without
                    // metadata the level is 0.
                    level = meta.GetLevelFromPoints(Count, out levelPoints, out totalPoints);
                }

                return level;
            }
        }
    }
}
