/*
 * Kinds of troop movement, with ATTACK as the default zero value.
 */
namespace CALTAVIA.Network.Messages
{
    public enum TroopsType
    {
        ATTACK,
        SPY,
        TRANSPORT
    }
}
