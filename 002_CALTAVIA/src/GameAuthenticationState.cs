/// <summary>
/// Stages of authentication and start-up, from INITIALIZING through DONE.
/// </summary>
public enum GameAuthenticationState
{
    INITIALIZING,
    CREDENTIALS,
    SERVICES_IAP,
    SERVICES_API,
    RESOURCES,
    LOGIN,
    DONE
}
