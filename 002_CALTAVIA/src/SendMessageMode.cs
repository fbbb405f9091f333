/// <summary>
/// Who a message goes to: one user, the alliance, or its leader.
/// </summary>
public enum SendMessageMode
{
    User,
    Alliance,
    AllianceLeader
}
