/// <summary>
/// Lists the four kinds of chat message, with Default first.
/// </summary>
public enum ChatMessageType
{
    Default,
    System,
    SharedCoords,
    SharedReport
}
