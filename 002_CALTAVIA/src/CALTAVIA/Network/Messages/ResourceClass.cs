/*
 * Categories of resource sources, with RESOURCE as the default zero value.
 */
namespace CALTAVIA.Network.Messages
{
    public enum ResourceClass
    {
        RESOURCE,
        PACKAGE,
        PVE,
        ALLIANCE,
        ENDGAME,
        JUNKYARD
    }
}
