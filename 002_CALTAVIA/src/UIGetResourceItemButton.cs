/*
 * Opens the inventory shop filtered to the resource category for Resource, passing TargetValue
 * along.
 */
using UnityEngine;

public class UIGetResourceItemButton : MonoBehaviour
{
	public ItemTypes Resource;
	public long TargetValue;

	public void JumpToInventory()
	{
		UIUserInventoryList.Instance.ShowQuickFilterShop(ItemInventoryMode.UserInput, Resource, ItemInventoryCategory.Resource, TargetValue);
	}
}
