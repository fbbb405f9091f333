/*
 * Lists alliance gifts as UIGiftEntry children and keeps the claim-all and clear buttons in step
 * with them. Showing the view clears the table and requests gifts. Each received gift adds an
 * entry, and gift-level data updates the level, points and progress bar. Claiming removes
 * unexpired entries and clearing removes expired ones locally, alongside the matching GameApi
 * call.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using DisableLogging;

public class UIAllianceGifts : MonoBehaviour {

	public UITable Table;
	public UISprite GiftLevelProgressbar;
	public UILabel LevelLabel;
	public UILabel PointsLabel;
	public GameObject EntryPrefab;
	public UIButton ClaimAllButton;
	public UIButton ClearAllButton;

	// Use this for initialization
	void Start () {
		GameApi.Instance.OnAllianceGiftData += HandleOnAllianceGiftData;
		GameApi.Instance.OnAllianceGiftReceived += HandleOnAllianceGiftReceived;
		if (ClaimAllButton == null || ClearAllButton == null)
		{
			Logger.LogError ("UIAllianceGifts requires ClaimAllButton, ClearAllButton !");
		}
	}

	void OnDestroy()
	{
		GameApi.Instance.OnAllianceGiftData -= HandleOnAllianceGiftData;
		GameApi.Instance.OnAllianceGiftReceived -= HandleOnAllianceGiftReceived;
	}

	void OnViewShow()
	{
		Table.ClearContent ();
		UIViewManager.Instance.WatchRequest (GameApi.Instance.GetAllianceGifts ());
		CheckButtons ();
	}

	void HandleOnAllianceStatusChange (AllianceStatus status)
	{
		Table.ClearContent ();
		GameApi.Instance.GetAllianceGifts ();
	}

	void HandleOnAllianceGiftReceived (AllianceGiftData gift)
	{
		Table.AddChildPrefab<UIGiftEntry> (EntryPrefab).Initialize (gift);
		CheckButtons ();
	}

	/// <summary>
	/// The bar fills by points over nextPoints, so 250 of 1000 points gives 0.25.
	/// </summary>
	void HandleOnAllianceGiftData (int level, long points,  long nextPoints)
	{
		PointsLabel.text = string.Format ("{0} / {1}", NumberFormatter.Number (points), NumberFormatter.Number (nextPoints));
		LevelLabel.text = GarnetecLocalization.GetFormattedValue ("ui.alliance_gift_level", new object[] { level });
		double p = (double)points / (double)nextPoints;
		GiftLevelProgressbar.fillAmount = (float)p;
	}

	/// <summary>
	/// Expired entries count as claimed and enable the clear button; all others count as claimable
	/// and enable the claim-all button; if either button is missing, nothing changes.
	/// </summary>
	void CheckButtons()
	{
		int claimableGiftCount = 0;
		int claimedGiftCount = 0;
		if (ClaimAllButton != null && ClearAllButton != null)
		{
			// Count all current Gifts
			UIGiftEntry[] myGifts = gameObject.GetComponentsInChildren<UIGiftEntry> ();
			foreach (UIGiftEntry gift in myGifts) {
				if (gift.Expired)
					claimedGiftCount++;
				else
					claimableGiftCount++;
			}

			ClaimAllButton.isEnabled = claimableGiftCount > 0;
			ClearAllButton.isEnabled = claimedGiftCount > 0;
		}
	}

	/// <summary>
	/// ContextMenu also lets this be run from the component's menu in the Unity editor.
	/// </summary>
	[ContextMenu("ClaimAll")]
	public void ClaimAllGifts()
	{
		// Remove all claimable gifts
		UIGiftEntry[] myGifts = gameObject.GetComponentsInChildren<UIGiftEntry> ();
		foreach (UIGiftEntry gift in myGifts) {
			if (!gift.Expired)
				NGUITools.Destroy (gift.gameObject);
		}
		// Asks the table to lay out its remaining entries again after the removals.
		Table.repositionNow = true;
		// Tell the API to claim all gifts
		GameApi.Instance.ClaimAllianceGift ();
		CheckButtons ();
	}

	public void ClearExpiredGifts()
	{
		// Tell the API to clear all claimed gifts
		GameApi.Instance.ClearAllianceGifts ();

		// Remove all claimed gifts
		UIGiftEntry[] myGifts = gameObject.GetComponentsInChildren<UIGiftEntry> ();
		foreach (UIGiftEntry gift in myGifts) {
			if (gift.Expired)
				NGUITools.Destroy (gift.gameObject);
		}
		Table.repositionNow = true;
		CheckButtons ();
	}
}
