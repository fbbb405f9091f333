/*
 * Shows the icon and count of the item named by ItemKey. The icon is looked up once in Start from
 * GameMetaData; the count is reread every frame, unlike the event-driven UIInventoryCount.
 */
using UnityEngine;

public class UIItemCounter : MonoBehaviour {

	public string ItemKey;
	public UISprite IconSprite;
	public UILabel Count;
	
	// Use this for initialization
	void Start () {
		if(IconSprite != null)
		{
		    var item = GameMetaData.FindItem(ItemKey);
			if(item != null)
			{
			    IconSprite.spriteName = item.SpriteName;
			}
			else {
				DisableLogging.Logger.LogWarning("No item found for key " + ItemKey);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Count != null)
		{
			Count.text = NumberFormatter.Currency(GameApi.Instance.GetInventoryItemCount(ItemKey));
		}
	}
}
