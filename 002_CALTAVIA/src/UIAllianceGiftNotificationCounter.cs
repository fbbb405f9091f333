/// <summary>
/// Inherits all behaviour from UICounterNotification and adds no members of its own.
/// </summary>
public class UIAllianceGiftNotificationCounter : UICounterNotification
{
}
