/*
 * A tab button that sets the parent inventory list's filter to its Category when clicked. Each
 * frame it shows the active tab sprite when the list's current filter equals that category.
 */
using UnityEngine;

public class UIChangeInventoryCategory : MonoBehaviour
{
	public ItemInventoryCategory Category;

	private UISprite Sprite;

	private UIUserInventoryList Inventory;

	private void Start()
	{
		Inventory = GetComponentInParent<UIUserInventoryList>();
		Sprite = GetComponent<UISprite>();
	}

	public void ApplyCategory()
	{
		Inventory.SetFilter(Category);
	}

	private void Update()
	{
		ItemInventoryCategory? filterCategory = Inventory.FilterCategory;
		// A null filter means no category is selected, so every tab shows the inactive sprite.
		if (filterCategory.GetValueOrDefault() == Category && filterCategory.HasValue)
		{
			Sprite.spriteName = "ui_tab_active";
		}
		else
		{
			Sprite.spriteName = "INACTIVE";
		}
	}
}
