/*
 * Names six vehicle kinds, with UNDEFINED as the last member.
 */
namespace CALTAVIA.Network.Objects
{
    public enum VehicleType
    {
        SPEED,
        TROOPS,
        RESOURCES,
        TRANSPORT,
        SPY,
        UNDEFINED
    }
}
