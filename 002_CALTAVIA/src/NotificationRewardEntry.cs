/// <summary>
/// Holds a reward amount with a localization key, and Localized formats that key using Value.
/// </summary>
public class NotificationRewardEntry
{
	public int Value;
	public string LocalizationKey;
	public bool Updated;

	public string Localized { get { return GarnetecLocalization.GetFormattedValue(LocalizationKey, Value); } }
}
