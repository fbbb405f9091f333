/*
 * Manages in-app purchases through the TorriRio plugin. Start initializes the plugin and runs a
 * coroutine that retries fetching SKU details, with exponential backoff, until it succeeds.
 * ProcessReceipts and restart requests made while not connected are deferred and replayed when the
 * coroutine ends. Each purchase is reported to the game server, and the store purchase is consumed
 * only when the server accepts it or reports a validation failure or a duplicate transaction.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using CALTAVIA.Network.Requests;

/// <summary>
/// InAppPurchase for FF WargamePlugin.
/// 
/// An In-App Purchase Manager Component using TorriRio.
/// </summary>
public class FFInAppPurchaseManager : MonoBehaviour {

	public int PurchaseServiceConnectionAttempts { get; private set; }
	public string PurchaseServiceConnectionLastError { get; private set; }
	/// <summary>
	/// True only after a connection attempt succeeded and while no connect or restart is pending.
	/// </summary>
	public bool PurchaseServiceConnected {
		get {
			return _PurchaseServiceConnected && !ConnectPurchaseServiceRunning && !ConnectPurchaseServiceRestart;
		}
	}

	bool PurchaseServiceConnecting = false;
	int OnBillingConnectFinishedActionInvocations = 0;

	bool ConnectPurchaseServiceRunning = false;
	bool ConnectPurchaseServiceRestart = false;
	bool ProcessReceiptsScheduled = false;
	bool _PurchaseServiceConnected = false;

	#region Singleton
	public static FFInAppPurchaseManager Instance { get; private set; }
	#endregion

	public event OnPurchaseFinishedHandler OnPurchaseFinished;
	public delegate void OnPurchaseFinishedHandler(bool success);

	#region Initializisation
	void Awake () {
		Instance = this;
		PurchaseServiceConnectionAttempts = 0;
	}

	void Start() {
		TorriRio.Instance.Init (config => { });
		RestartPurchaseService ();
	}
	#endregion

	// makes sure everything has been consumed by calling check purchases and process the outstanding ones
	[ContextMenu("ProcessReceipts")]
	public void ProcessReceipts()
	{
		if(PurchaseServiceConnected)
		{
			Debug.Log ("ProcessReceipts...");
			TorriRio.Instance.CheckPurchases (
				purchases => {
					foreach(var p in purchases) {
						DoProcess(p);
					}
					},
				error => {
					Debug.LogWarning("CheckPurchases failed: " + error);
				});
		}
		else
		{
			Debug.Log ("ProcessReceipts scheduled for execution once PurchaseServiceConnected");
			// The deferred call runs at the end of ConnectPurchaseService.
			ProcessReceiptsScheduled = true;
		}
	}

	[ContextMenu("RestartPurchaseService")]
	public void RestartPurchaseService()
	{
		// A restart during a running connect is queued and replayed after that connect finishes,
		// so two connect coroutines never run at once.
		if (ConnectPurchaseServiceRunning) {
			ConnectPurchaseServiceRestart = true;
		}
		else {
			// Capping the attempt count at 1 keeps backoff short after a restart. The next attempt
			// counts as 2, so a failure waits 4 seconds.
			PurchaseServiceConnectionAttempts = Mathf.Min( PurchaseServiceConnectionAttempts, 1 );

			StartCoroutine (ConnectPurchaseService ());
		}
	}

	public System.Collections.IEnumerator ConnectPurchaseService ()
	{
		ConnectPurchaseServiceRunning = true;

		bool connected = _PurchaseServiceConnected = false;
		while (!TorriRio.Instance.Initialized) {
			yield return new WaitForSeconds (0.2f);
		}

		// make connection attempts until we succeeded
		while(!connected) 
		{
			PurchaseServiceConnectionAttempts++;
			  Debug.Log("Initializing IAP Attempt:"+PurchaseServiceConnectionAttempts);

			PurchaseServiceConnecting = true;
			TorriRio.Instance.GetSkuDetails(
				skus => {
					PurchaseServiceConnecting = false;
					connected = true;
					Debug.LogWarning("GetSkuDetails: success");
				},
				error => {
					PurchaseServiceConnecting = false;
					PurchaseServiceConnectionLastError = error;
					Debug.LogWarning("GetSkuDetails: " + error);
				});

			// Polls every 0.1 seconds until one of the GetSkuDetails callbacks clears the flag.
			while (PurchaseServiceConnecting) {
				yield return new WaitForSeconds (0.1f);
			}

			if (!connected) {
				// Backoff is 2^attempts seconds, capped at 64. Attempt 1 waits 2, attempt 3 waits
				// 8, and attempt 6 or later waits 64.
				yield return new WaitForSeconds (Mathf.Min( Mathf.Pow(2, PurchaseServiceConnectionAttempts), 64));
			}
		}

		ConnectPurchaseServiceRunning = false;

		// The loop only exits after success, so this always sets the flag to true.
		_PurchaseServiceConnected = connected;

		if (ProcessReceiptsScheduled) {
			ProcessReceiptsScheduled = false;
			ProcessReceipts ();
		}

		if (ConnectPurchaseServiceRestart) {
			ConnectPurchaseServiceRestart = false;
			RestartPurchaseService ();
		}
	}

	public void Purchase(string productId) 
	{
		Debug.Log("Purchase " + productId);
		// Each outcome callback calls EndBusy, which balances this StartBusy.
		UIViewManager.Instance.StartBusy ();
		TorriRio.Instance.BuySku (
			productId,
			purchases => {
				Debug.Log("Purchase successful:" + productId+" x "+purchases.Count);
				foreach(var p in purchases) {
					// In the editor the purchase goes to the fake server endpoint instead of being
					// validated and consumed.
					if(Application.isEditor) {
						PurchaseDebug(p.GetSkuId());
					} else {
					  DoProcess(p);
					}
				}
				UIViewManager.Instance.EndBusy ();
				if (OnPurchaseFinished != null) {
					OnPurchaseFinished (true);
				}
			},
			error => {
				Debug.LogWarning("Purchase: " + error);
				UIViewManager.Instance.ShowNotification (GarnetecLocalization.GetFormattedValue("ui.purchase_error"));
				UIViewManager.Instance.EndBusy ();
				if (OnPurchaseFinished != null) {
					OnPurchaseFinished (false);
				}
			});
	}

  private void DoProcess(TorriRio.Purchase purchase)
  {
    AbstractRequest request = GameApi.Instance.Iap(purchase).watch();
    request.OnFinished += delegate(bool serverSuccessful) {
		// Short-circuiting means request.Error is read only when the server reported failure. In
		// the other cases the purchase stays unconsumed.
		if (serverSuccessful || request.Error.Contains("failed to validate purchase") || request.Error.Contains("duplicate_transaction_id")) { 
			TorriRio.Instance.ConsumePurchase(purchase, success => {
				Debug.Log("purchase consumed: " + purchase);
			}, error => {
				Debug.LogWarning("failed to consume purchase: " + purchase + " error: " + error);
			});
		}
    };
  }

  /// <summary>
  /// Grants the product through the server's fake purchase endpoint and raises OnPurchaseFinished
  /// with true when that request finishes.
  /// </summary>
  public void PurchaseDebug(string productId) 
  {
    UIViewManager.Instance.WatchRequest (GameApi.Instance.FakeIap(productId), null).
      OnFinished += delegate(bool success) {
	      UIViewManager.Instance.ShowNotification ("Debug purchase successful");
	      if (OnPurchaseFinished != null) {
	        OnPurchaseFinished (true);
	      }
	    };
  }
}
