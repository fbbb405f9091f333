/*
 * Shows one item row in an inventory or store list and keeps its Use button and cooldown text
 * current. SetItemDefinition fills in the name and icon, then either lays out the buy and use
 * buttons or, for legend items, builds two lists of boosts; it finishes by checking cooldowns and
 * the owned count. Update calls CheckCooldowns every frame, and for shield items the work inside
 * is throttled to every 0.3 seconds. The inventory change event updates the count only for this
 * item's key. IsUsable combines the count, the cooldown, the target context and, for legends, free
 * boost slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UIInventoryItem : MonoBehaviour {
	/// <summary>
	/// Not serialized; if assigned before Start, Start applies it.
	/// </summary>
	[NonSerialized]
	public ItemDefinition CurrentDefinition;

	// labels
	public UILabel NameLabel;
	public UILabel DescriptionLabel;
	public UILabel ItemCountLabel;
	public UILabel PremiumCostLabel;
	public UILabel LegendBoostsColumn1;
	public UILabel LegendBoostsColumn2;
	public UILabel LegendDuration;
	public UILabel UseButtonLabel;
	
	// sprites
	public UISprite IconSprite;
	
	// buttons
	public UIButton UseButton;
	public UIButton BuyButton;

	/// <summary>
	/// Local X positions for the Use button: column 1 when a Buy button sits beside it, column 2
	/// when it stands alone.
	/// </summary>
	public float OffsetXColumn1;
	public float OffsetXColumn2;
	
	public UILabel CooldownLabel;
	
	/// <summary>
	/// Server time until which a shield stays unusable; reset to 0 for each new definition.
	/// </summary>
	private long Cooldown;
	/// <summary>
	/// Time.time of the next throttled shield check.
	/// </summary>
	private float NextUpdate;
	private int ItemCount;

    void Start() {
		this.NextUpdate = Time.time;
		this.Cooldown = 0;

		GameApi.Instance.OnInventoryChange += this.HandleOnInventoryChange;

		if (this.CurrentDefinition != null) {
			this.SetItemDefinition(this.CurrentDefinition);
		}
    }

	public void SetItemDefinition(ItemDefinition def) {
		this.Cooldown = 0;
		// Clears the cooldown and any coroutines so nothing from a previously shown item carries
		// over.
		StopAllCoroutines ();
		
		this.CurrentDefinition = def;

        if (this.CooldownLabel != null)
		    this.CooldownLabel.text = string.Empty;

		this.UseButton.isEnabled = true;
		
		// Texts
		this.NameLabel.text = this.CurrentDefinition.DisplayName;
        if (this.DescriptionLabel!=null)
			this.DescriptionLabel.text = this.CurrentDefinition.Description;
		
		// Sprites
		this.IconSprite.spriteName = this.CurrentDefinition.SpriteName;
		
		
		if (!this.CurrentDefinition.IsLegend) {
			
			// The Buy button appears only for items with a premium cost and only outside the
			// user's own inventory list.
			if (this.CurrentDefinition.PremiumCost > 0 && !UIUserInventoryList.Instance.IsUserInventory) {
				this.PremiumCostLabel.text = NumberFormatter.Currency(this.CurrentDefinition.PremiumCost);
				this.BuyButton.gameObject.SetActive(true);
				this.UseButton.transform.localPosition = new Vector3(OffsetXColumn1, 0, 0);
			} else {
				this.BuyButton.gameObject.SetActive(false);
				this.UseButton.transform.localPosition = new Vector3(OffsetXColumn2, 0, 0);
			}

		} else {
			// Legends specifics
			LegendBoostsColumn1.text = string.Empty;
			LegendDuration.text = NumberFormatter.Duration(this.CurrentDefinition.LegendDuration, false);
			// Legend names get the localized level text appended after a space.
			this.NameLabel.text += " " + GarnetecLocalization.GetFormattedValue("ui.professional_level", this.CurrentDefinition.LegendLevel);

			foreach (KeyValuePair<string, int> pair in this.CurrentDefinition.LegendBoostsCity) {
				// Puts a newline between entries but none before the first.
				if (LegendBoostsColumn1.text != string.Empty) {
					LegendBoostsColumn1.text += "\n";
				}

				// City boost keys lose the district_ prefix, so district_x uses the text and
				// formatting for modifier.x.
				string key = pair.Key.Replace("district_", string.Empty);

				LegendBoostsColumn1.text +=
					GarnetecLocalization.GetFormattedValue("modifier." + key) + " " +
						NumberFormatter.GetStringForModifierValue(key, pair.Value);
			}

			LegendBoostsColumn2.text = string.Empty;
			foreach (KeyValuePair<string, int> pair in this.CurrentDefinition.LegendBoostsOperation) {
				if (LegendBoostsColumn2.text != string.Empty) {
					LegendBoostsColumn2.text += "\n";
				}
				
				// The dispatched range attack key reuses the text and formatting of the plain
				// rangeAttackBonus modifier.
				string key = pair.Key.Replace("dispatched_rangeAttackBonus", "rangeAttackBonus");

				LegendBoostsColumn2.text +=
					GarnetecLocalization.GetFormattedValue("modifier." + key) + " " +
						NumberFormatter.GetStringForModifierValue(key, pair.Value);
			}
		}

		this.CheckCooldowns ();

		// Update item count
		this.UpdateItemCount();
	}

	bool IsUsable() {
		// Unusable with no items owned, with a cooldown still ahead of server time, or without the
		// needed target context.
		if (ItemCount <= 0 || this.Cooldown > GameApi.Instance.GetServerTime() || !ContextUsable())
			return false;

		// A legend also needs a free boost slot; with 2 slots and 2 active legends, it is not
		// usable.
		if (CurrentDefinition.IsLegend && (int)GameApi.Instance.Modifiers.GetModifier(ModifierType.boostSlots) <= GameApi.Instance.ActiveLegends.Count)
			return false;

		return true;
	}

	void CheckCooldowns() {
		GameApi api = GameApi.Instance;

		// Being in a world other than the player's city world blocks every shield item.
		bool visiting = api.WorldId != api.CityWorldId;

		// This shield's restock countdown runs until the NextAnniversary time from GameApi rather
		// than an item cooldown.
		if (CurrentDefinition.Key == "shield_holiday") {
			if (visiting) {
				this.CooldownLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_unavailable_visiting");
				this.UseButton.isEnabled = false;
			} else {
				if (NextUpdate <= Time.time) {
					NextUpdate = Time.time + 0.3f;
					
					this.UseButton.isEnabled = IsUsable();

					if (GameApi.Instance.NextAnniversary > api.GetServerTime()) {
                        this.CooldownLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_restock_in", NumberFormatter.DurationByEndTime(api.NextAnniversary));
					} else {
						this.CooldownLabel.text = string.Empty;
					}
				}
			}
		} else if (CurrentDefinition.Key == "shield_1d" ||
		           CurrentDefinition.Key == "shield_3d" ||
		           CurrentDefinition.Key == "shield_8h") {
			if (visiting) {
				this.CooldownLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_unavailable_visiting");
				this.UseButton.isEnabled = false;
			} else {
				if (NextUpdate <= Time.time) {
					NextUpdate = Time.time + 0.3f;

					this.UseButton.isEnabled = IsUsable();
					
					// The cooldown is fetched from GameApi on each throttled check and also feeds
					// IsUsable.
					Cooldown = api.GetItemCooldown (this.CurrentDefinition.Key);
					if (Cooldown > api.GetServerTime()) {
						this.CooldownLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_ready_in", NumberFormatter.DurationByEndTime(Cooldown));
					} else {
						this.CooldownLabel.text = string.Empty;
					}
				}
			}
		} else if (this.CurrentDefinition.IsLegend) {
            // Legends are checked every frame, with no throttle.
            this.UseButton.isEnabled = IsUsable();
		}
	}

	void Update () {
		if (this.CurrentDefinition != null) {
			CheckCooldowns();
		}
	}

	bool ContextUsable () {
		// Items that need an explicit target are usable only while the inventory list has a
		// delegate registered.
		if (this.CurrentDefinition.UsageType == ItemUseTypes.ExplicitTarget) {
			if (!UIUserInventoryList.Instance.HasDelegate) {
				return false;
			}
		}

		return true;
	}

	void UpdateItemCount() {
		if (this.CurrentDefinition != null) {
            this.ItemCount = GameApi.Instance.GetInventoryItemCount(this.CurrentDefinition.Key);

            // With nothing owned or no target context, the label switches to the count text.
            if (!ContextUsable() || ItemCount <= 0) {
				this.UseButton.isEnabled = IsUsable();
				this.UseButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_count");

				// remove store items with quantity 0
				if (!this.CurrentDefinition.ShowInStore && !this.CurrentDefinition.ShowIfZero 
				    && NGUITools.FindInParents<UIUserInventoryList>(this.gameObject) == null) {
					// A zero-count item that is neither shown in the store nor shown at zero, and
					// sits outside a UIUserInventoryList, removes itself and asks the enclosing
					// table to reposition.
					NGUITools.FindInParents<UITableAdvanced> (this.gameObject).DelayedReposition ();

					NGUITools.Destroy(this.gameObject);
				}
			} else {
                this.UseButtonLabel.text = GarnetecLocalization.GetFormattedValue("ui.item_use");
				this.UseButton.isEnabled = IsUsable();
			}
		
			this.ItemCountLabel.text = ItemCount.ToString();
		}
	}

	/// <summary>
	/// Ignores changes to other keys.
	/// </summary>
	void HandleOnInventoryChange(string key, int quantity, int oldQuantity) {
		if (this.CurrentDefinition != null) {
			if (this.CurrentDefinition.Key == key) {
				this.UpdateItemCount();
			}
		}
	}

	void OnDestroy() {
		GameApi.Instance.OnInventoryChange -= this.HandleOnInventoryChange;
	}
	
	// buttons
	public void OnRequestUsage () {
		UIUserInventoryList.Instance.InvokeUseItem(this.CurrentDefinition);
	}

	public void OnRequestBuy () {
		// The premium cost is checked against the player's gold, and BuyItem is sent only if the
		// check confirms.
		UIViewManager.Instance.PrecheckGoldQuantity (this.CurrentDefinition.PremiumCost, delegate (bool confirmed) {
			if (confirmed) {
				UIViewManager.Instance.WatchRequest (GameApi.Instance.BuyItem (CurrentDefinition.Key));
			}
		});
	}
}
