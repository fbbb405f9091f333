/*
 * Connects to the purchase manager on Start and logs the outcome of each purchase flow, recording
 * failed purchases as a track event.
 */
using UnityEngine;
using Logger = DisableLogging.Logger;

public class InAppPurchase : MonoBehaviour {
	void Start () {
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnected;
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction   += OnTransactionCompleteHandler;
		UM_InAppPurchaseManager.instance.Init();
	}
	private void OnBillingConnected(UM_BillingConnectionResult result)
	{
	}
	/// <summary>
	/// A success logs the iOS receipt, or else the Google token, and logs nothing when neither is
	/// present; a failure records a PurchaseFailed event.
	/// </summary>
	private void OnTransactionCompleteHandler(UM_PurchaseResult result){
		if (result.isSuccess) {
			if (result.IOS_PurchaseInfo != null) {
				Logger.Log ("IOS purchase made! Receipt: " + result.IOS_PurchaseInfo.Receipt);
			} else if (result.Google_PurchaseInfo != null) {
				Logger.Log ("Android purchase made! Receipt: " + result.Google_PurchaseInfo.token);
			}
		} else if(!result.isSuccess){
			ClientPlatform.AddTrackEvent ("PurchaseFailed");
			Logger.Log ("Purchase failed for product " + result.product);
		}
	}
}
