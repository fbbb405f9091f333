/// <summary>
/// Values a credential storage takes on through SetState.
/// </summary>
public enum CredentialStorageStates
{
    WAITING,
    READY,
    FAILED,
    NO_CREDENTIALS,
    HAS_CREDENTIALS
}
