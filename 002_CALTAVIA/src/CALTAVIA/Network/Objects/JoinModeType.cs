/*
 * Join modes, with OPEN as the default zero value.
 */
namespace CALTAVIA.Network.Objects
{
    public enum JoinModeType
    {
        OPEN,
        INVITE,
        CLOSED
    }
}
