/// <summary>
/// Click behaviour for UIInventoryItem which calls 'UseMultipleItems' in ViewManager and displays an info after 5 clicks
/// </summary>
public class UIMultipleItemsButton : UIHoldButton
{
	public UIInventoryItem ItemEntry;

	/// <summary>
	/// Determines whether the current item can be used multiple times at once.
	/// </summary>
	/// <value><c>true</c> if this instance can used for multiple items; otherwise, <c>false</c>.</value>
	public bool ValidItem { get { return ItemEntry.CurrentDefinition.CanUseMultipleItemsAtOnce; } }

	public override void ExecuteOnButtonHold()
	{
		if (ValidItem)
			UIViewManager.Instance.UseMultipleItems(ItemEntry.CurrentDefinition.Key);
	}

	/// <summary>
	/// The hint appears only at exactly the fifth repetition, not on later ones.
	/// </summary>
	public override void OnRepetitionDetected(int count)
	{
		if (ValidItem && count == 5)
		{
			UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.hint_use_multiple_items"));
		}
	}
}
