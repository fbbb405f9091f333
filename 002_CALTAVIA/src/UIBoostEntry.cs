/*
 * Shows one active boost as an icon with a countdown refreshed every half second. The entry
 * destroys itself when the time runs out or when the game API reports the boost removed, and an
 * update with the same Id replaces the stored boost. Clicking opens details in an enclosing boost
 * overview: by legend slot for legend boosts, or by item name and description for the rest. With
 * no overview, a non-legend boost shows its description as a tooltip instead.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;


public class UIBoostEntry : MonoBehaviour {
    public PlayerBoost CurrentBoost;
    public UILabel TimeLeftLabel;

    // Use this for initialization
    void Start() {
        GameApi.Instance.OnBoostRemoved += OnBoostRemoved;
        GameApi.Instance.OnBoostUpdated += OnBoostUpdated;
    }

    public void Initialize(PlayerBoost boost) {
        DisableLogging.Logger.Log("Boost: " + boost.Key);
        CurrentBoost = boost;
        UpdateIcon();
        // Ticks start 0.5 s after this call and repeat every 0.5 s. Each further call to
        // Initialize would add another repeating tick.
        InvokeRepeating("OnTick", 0.5f, 0.5f);
    }

    void OnDestroy() {
        GameApi.Instance.OnBoostRemoved -= OnBoostRemoved;
        GameApi.Instance.OnBoostUpdated -= OnBoostUpdated;
    }

    void UpdateIcon() {
        GetComponent<UISprite>().spriteName = CurrentBoost.Item.SpriteName;
    }

    void OnBoostUpdated(PlayerBoost boost) {
        // Matching by Id keeps the entry tracking the same boost when a new object for it arrives.
        if (CurrentBoost.Id == boost.Id) {
            CurrentBoost = boost;
        }
    }

    public void ShowDetails() {
        Debug.Log("======" + CurrentBoost.Key);
        if (CurrentBoost.IsLegend) {
            int slot = GameApi.Instance.LegendSlotByBoost(CurrentBoost);
            UIBoostOverview view = NGUITools.FindInParents<UIBoostOverview>(gameObject);
            if (view != null) {
                NGUITools.FindInParents<UIBoostOverview>(gameObject).ShowDetails(slot);
            }
        }
        else {
            UIBoostOverview view = NGUITools.FindInParents<UIBoostOverview>(gameObject);
            if (view != null) {
                NGUITools.FindInParents<UIBoostOverview>(gameObject).ShowDetails(CurrentBoost.Item.DisplayName, CurrentBoost.Item.Description, TimeLeftLabel);
            }
            else {
                UICustomTooltip.Instance.Show(CurrentBoost.Item.Description, transform, "transparent", false);
            }
        }
    }

    void OnBoostRemoved(PlayerBoost boost) {
        if (CurrentBoost.Id == boost.Id) {
            NGUITools.Destroy(gameObject);
        }
    }

    void OnTick() {
        TimeLeftLabel.text = NumberFormatter.Duration(CurrentBoost.SecondsLeft, false, false);

        // The entry is destroyed only once SecondsLeft is below 0, so a value of exactly 0 still
        // shows for one more tick.
        if (CurrentBoost.SecondsLeft < 0) {
            NGUITools.Destroy(gameObject);
        }

    }
}
