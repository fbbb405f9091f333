/*
 * Switches from the preselect view to the alliance store, telling the store whether to open on the
 * restock choice before it is shown.
 */
using CALTAVIA.Network.Requests;

public class UIAllianceStorePreselect : global::UnityEngine.MonoBehaviour
{
	public UIView StoreView;
	public void SelectStore()
	{
		DisableLogging.Logger.Log("SelectStore");
		GetComponent<UIView>().Hide();
		// PreselectRestock is called before Show, so the store opens already set to the chosen
		// mode.
		StoreView.GetComponent<UIAllianceStore>().PreselectRestock(false);
		StoreView.Show(false);
	}

	public void SelectRestock()
	{
		DisableLogging.Logger.Log("SelectRestock");
		GetComponent<UIView>().Hide();
		StoreView.GetComponent<UIAllianceStore>().PreselectRestock(true);
		StoreView.Show(false);
	}
}
