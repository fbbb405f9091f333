/*
 * Three message kinds, with UNKNOWN as the default zero value.
 */
namespace CALTAVIA.Network.Messages
{
    public enum MessageType
    {
        UNKNOWN,
        API,
        EVENT
    }
}
