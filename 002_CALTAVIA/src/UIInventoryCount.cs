/*
 * Shows the count of one inventory item, set once in Start and refreshed only by inventory events
 * whose key equals ItemKey.
 */
using UnityEngine;

public class UIInventoryCount : MonoBehaviour {

	public string ItemKey;
	private UILabel Label;
	
	void Start()
	{
		UpdateLabel();
	    GameApi.Instance.OnInventoryChange += OnInventoryChange;
	}
	
	void OnDestroy()
	{
		GameApi.Instance.OnInventoryChange -= OnInventoryChange;
	}
	
	void OnInventoryChange(string key, int quantity, int oldQuantity)
	{
		if(key == ItemKey)
		{
			UpdateLabel();
		}
	}
	
	void UpdateLabel()
	{
		Label.text = NumberFormatter.Currency(GameApi.Instance.GetInventoryItemCount(ItemKey));
	}
}
