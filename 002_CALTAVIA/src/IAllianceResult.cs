using CALTAVIA.Network.Objects;

/// <summary>
/// Alliance summary read through getters for id, name, members, power and join mode.
/// </summary>
public interface IAllianceResult
{
    long GetId();

    string GetDisplayName();

    int GetMembercount();

    long GetPower();

    JoinModeType GetJoinMode();
}
