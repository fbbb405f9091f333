/*
 * One row for an alliance gift: Update refreshes the countdown and allows claiming until the gift
 * expires by server time, and the row destroys itself when claimed or when the game reports that
 * gift removed, then asks its parent table to lay out again.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIGiftEntry : MonoBehaviour {

	public UILabel TitleLabel;
	public UILabel InfoLabel;
	public UILabel TimeLabel;
	public UIButton ClaimButton;

	AllianceGiftData CurrentGift;

	public bool Expired {
		get { return CurrentGift.IsExpired (GameApi.Instance.GetServerTime ()); }
	}

	void Start () {
		GameApi.Instance.OnAllianceGiftRemoved += HandleOnAllianceGiftRemoved;
	}

	void OnDestroy () {
		GameApi.Instance.OnAllianceGiftRemoved -= HandleOnAllianceGiftRemoved;
	}

	public void Initialize (AllianceGiftData gift) {
		CurrentGift = gift;

		TitleLabel.text = GarnetecLocalization.GetFormattedValue ("ui.alliance_gift_title", gift.Level);
		InfoLabel.text = gift.Info;
		// Fills the time label at once instead of waiting for the next frame.
		Update ();
	}

	void Update () {
		// Update runs before Initialize has supplied a gift; nothing to show then.
		if (CurrentGift == null)
			return;

		if (Expired) {
			TimeLabel.text = GarnetecLocalization.GetFormattedValue ("ui.alliance_gift_expired");
			ClaimButton.isEnabled = false;
		} else {
			TimeLabel.text = NumberFormatter.DurationByEndTime (CurrentGift.Expires);
			ClaimButton.isEnabled = true;
		}
	}

	void HandleOnAllianceGiftRemoved (string id) {
		if (CurrentGift != null && CurrentGift.Id == id)
			Remove ();
	}

	public void Claim () {
		if (!Expired) {
			UIViewManager.Instance.WatchRequest (GameApi.Instance.ClaimAllianceGift (CurrentGift.Id));
			// The row goes at once, without waiting for the request result.
			Remove ();
		}
	}

	void Remove () {
		NGUITools.Destroy (gameObject);
		UITable table = NGUITools.FindInParents<UITable> (gameObject);
		if (table != null)
			table.repositionNow = true;
	}
}
