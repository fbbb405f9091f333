using System;

namespace CALTAVIA.Network.Objects
{
    /// <summary>
    /// Encapsulates an endgame entry and it's status.
    /// </summary>
    public class EndgameGoalInfo
    {
        /// <summary>
        /// Status may be null; every derived property below falls back to zero points in that case.
        /// </summary>
        public EndgameGoalInfo(EndgameGoal goal, EndgameGoalStatus status, long occupationMs)
        {
            Goal           = goal;
            Status         = status;
            OccupationMs   = occupationMs;
        }

        /// <summary>
        /// The endgame goal base state entry.
        /// </summary>
        public EndgameGoal Goal { get; private set; }
        /// <summary>
        /// The endgame goal progress detail.
        /// </summary>
        public EndgameGoalStatus Status { get; private set; }
        /// <summary>
        /// Total occupation time of this goal in milliseconds.
        /// </summary>
        public long OccupationMs { get; private set; }

        /// <summary>
        /// Shared empty result so Modifiers never returns null when the goal has no metadata.
        /// </summary>
        private static ModifierEntry[] empty = new ModifierEntry[] {};

        /// <summary>
        /// Whether this goal is owned by the current users alliance.
        /// </summary>
        public bool IsOwner
        {
            get
            {
                // Ownership requires the OCCUPIED state; an alliance that is still occupying is
                // reported by IsOccupying instead.
                return Goal.State == EndgameGoal.EndgameStateType.OCCUPIED && GameApi.Instance.Alliance != null && GameApi.Instance.Alliance.Id == Goal.Owner;
            }
        }

        /// <summary>
        /// Whether this goal is being occupied by the current users alliance.
        /// </summary>
        public bool IsOccupying
        {
            get
            {
                // Same owner check as IsOwner but for the OCCUPYING state, so at most one of the
                // two is true.
                return Goal.State == EndgameGoal.EndgameStateType.OCCUPYING && GameApi.Instance.Alliance != null && GameApi.Instance.Alliance.Id == Goal.Owner;
            }
        }

        /// <summary>
        /// The owning alliances level.
        /// </summary>
        public int Level
        {
            get
            {
                int level          = 0;
                int levelPoints    = 0;
                int totalPoints    = 0; // Not required

                EndgameGoalDefinition meta = GameMetaData.Endgame.GetGoal(Goal.Key);
                if (meta != null)
                {
                    // Level comes from total points via the metadata definition; without metadata
                    // the level is 0.
                    level = meta.GetLevelFromPoints(Status != null ? Status.Count : 0, out levelPoints, out totalPoints);
                }

                return level;
            }
        }

        /// <summary>
        /// The owning alliances points relative to current level.
        /// </summary>
        public int Points
        {
            get
            {
                int totalPoints    = Status != null ? Status.Count : 0;

                int level          = 0;
                int levelPoints    = 0; // Not required
                int points         = 0;

                EndgameGoalDefinition meta = GameMetaData.Endgame.GetGoal(Goal.Key);
                if (meta != null)
                {
                    // Here the third out value is used; the result is total points minus it, so
                    // Points is progress within the current level.
                    level = meta.GetLevelFromPoints(Status != null ? Status.Count : 0, out levelPoints, out points);
                }

                // Example: with 130 total points and 100 returned in points, this yields 30; with
                // no metadata it returns total points unchanged.
                return totalPoints - points;
            }
        }

        /// <summary>
        /// The owning alliances total points.
        /// </summary>
        public int TotalPoints
        {
            get
            {
                return Status != null ? Status.Count : 0;
            }
        }

        /// <summary>
        /// The levels point requirement.
        /// </summary>
        public int LevelPoints
        {
            get
            {
                int level          = 1;
                int totalLevelPoints    = 0; // Not required

                EndgameGoalDefinition meta = GameMetaData.Endgame.GetGoal(Goal.Key);
                if (meta != null)
                {
                    // Unlike Level, this takes the second out value, the requirement of the level;
                    // it stays 1 when metadata is missing.
                    meta.GetLevelFromPoints(Status != null ? Status.Count : 0, out level, out totalLevelPoints);
                }

                return level;
            }
        }

        /// <summary>
        /// The owning alliances available modifiers.
        /// </summary>
        public ModifierEntry[] Modifiers
        {
            get
            {
                EndgameGoalDefinition meta = GameMetaData.Endgame.GetGoal(Goal.Key);
                if (meta != null)
                {
                    // Modifiers unlocked at the alliance's point total, as defined by the goal
                    // metadata.
                    return meta.GetModifiersFromPoints(Status != null ? Status.Count : 0);
                }

                return empty;
            }
        }

        /// <summary>
        /// Get the point status for the current users alliance as a percentage.
        /// </summary>
        public float AllianceProgressPercent(long now)
        {
            double percent = 0;

            // The owning alliance sees live occupation progress; other alliances see their stored
            // progress against OccupationMs.
            if (GameApi.Instance.Alliance != null && GameApi.Instance.Alliance.Id == Goal.Owner)
            {
                percent = Goal.ProgressPercent(now);
            }
            else if (Status != null)
            {
                // Example: Progress 30000 with OccupationMs 120000 gives 25 percent.
                percent = (100.0 * Status.Progress / OccupationMs);
            }

            // Clamped to 0..100 so clock skew or overshoot never produces out-of-range values.
            return (float)Math.Max(0, Math.Min(percent, 100));
        }
    }

    /// <summary>
    /// Endgame goal progress status.
    /// </summary>
    public class EndgameGoalStatus
    {
        /// <summary>
        /// Progress action id.
        /// </summary>
        public int  Id;
        /// <summary>
        /// Total points to the progress action.
        /// </summary>
        public int  Count;
        /// <summary>
        /// The length in days the progress action getting referenced.
        /// </summary>
        public int  Period;
        /// <summary>
        /// Progress relative to occupation time in milliseconds.
        /// </summary>
        public long Progress;
    }
}
