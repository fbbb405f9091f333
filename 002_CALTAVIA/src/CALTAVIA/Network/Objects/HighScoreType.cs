/*
 * Highscore list kinds, plus the unknown, pending and ready states that HighScoreData moves
 * through.
 */
namespace CALTAVIA.Network.Objects
{
    public enum HighScoreType
    {
        player,
        alliance
    }

    public enum HighScoreStatus
    {
        unknown,
        pending,
        ready
    }
}
