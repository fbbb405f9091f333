/*
 * Confirms an item purchase. Initialize stores the item key and the use-after-purchase choice and
 * fills the labels. When the watched buy request finishes, BuyItem can request using one of the
 * item, then hides the enclosing view.
 */
using UnityEngine;

using CALTAVIA.Network.Requests;

public class UIModalBuyItem : MonoBehaviour {
	public UILabel CostLabel;
	public UILabel TextLabel;
	
	private string ItemKey;
	private bool UseAfterPurchase;
	
	void Start () {	
	}
	
	public void Initialize( string itemKey, int cost, bool useAfterPurchase, ItemDefinition item ) {
		ItemKey = itemKey;
		TextLabel.text = GarnetecLocalization.GetFormattedValue("ui.buy_item_body", item.DisplayName  );
		CostLabel.text = NumberFormatter.Currency(cost);
		UseAfterPurchase = useAfterPurchase;
	}
	
	public void BuyItem() {
		UIViewManager.Instance.WatchRequest( GameApi.Instance.BuyItem( ItemKey ), null ).OnFinished += delegate(bool success) {
			if (UseAfterPurchase) {
				UIViewManager.Instance.WatchRequest( GameApi.Instance.UseItem( ItemKey, 1), null); 
			}
			NGUITools.FindInParents<UIView>(gameObject).Hide();
		};
	}
}
