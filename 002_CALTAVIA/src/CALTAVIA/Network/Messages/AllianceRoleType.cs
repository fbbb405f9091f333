/*
 * Alliance roles sent by the server, from ASSISTANT up to LEADER.
 */
namespace CALTAVIA.Network.Messages
{
    public enum AllianceRoleType
    {
        ASSISTANT,
        CO_LEADER,
        LEADER
    }
}
