/*
 * Shows the professional boost in a given slot: a title with its level, a sprite, two columns of
 * modifier lines and a live time-left label. Initialize looks up the boost through GameApi; if
 * there is none, it logs a warning and hides the view. OnViewShow starts the time coroutine and
 * OnViewHide stops it. DismissBoost sends a discard request for the boost and hides the view when
 * the request finishes.
 */
using CALTAVIA.Network.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIProfessionalDetails : MonoBehaviour
{
    private PlayerBoost CurrentBoost;
    public UILabel TitleLabel;
    public UILabel TimeLeftLabel;
    public UILabel LegendBoostsColumn1;
    public UILabel LegendBoostsColumn2;
    public UISprite Sprite;

    public void Initialize(int slot)
    {
        this.CurrentBoost = GameApi.Instance.LegendAtSlot(slot);
        if (this.CurrentBoost != null)
        {
            this.TitleLabel.text = this.CurrentBoost.Item.DisplayName + " " + GarnetecLocalization.GetFormattedValue("ui.professional_level", (object)this.CurrentBoost.Item.LegendLevel);
            this.Sprite.spriteName = this.CurrentBoost.Item.SpriteName;
            this.LegendBoostsColumn1.text = string.Empty;
            
            // Each key loses its "district_" prefix before lookup, so "district_X" reads
            // "modifier.X". Lines are joined with newlines, with none before the first.
            foreach (KeyValuePair<string, int> keyValuePair in this.CurrentBoost.Item.LegendBoostsCity)
            {
                if (this.LegendBoostsColumn1.text != string.Empty)
                    this.LegendBoostsColumn1.text += "\n";
                string key = keyValuePair.Key.Replace("district_", string.Empty);
                this.LegendBoostsColumn1.text = this.LegendBoostsColumn1.text + GarnetecLocalization.GetFormattedValue("modifier." + key) + " " + NumberFormatter.GetStringForModifierValue(key, (double)keyValuePair.Value);
            }
            this.LegendBoostsColumn2.text = string.Empty;
            foreach (KeyValuePair<string, int> current in this.CurrentBoost.Item.LegendBoostsOperation)
            {
                if (this.LegendBoostsColumn2.text != string.Empty)
                    this.LegendBoostsColumn2.text += "\n";
                // Only the exact substring "dispatched_rangeAttackBonus" is rewritten, so that key
                // shares its text and formatting with "rangeAttackBonus".
                string key = current.Key.Replace("dispatched_rangeAttackBonus", "rangeAttackBonus");
                this.LegendBoostsColumn2.text = this.LegendBoostsColumn2.text + GarnetecLocalization.GetFormattedValue("modifier." + key) + " " + NumberFormatter.GetStringForModifierValue(key, (double)current.Value);
            }
        }
        else
        {
            DisableLogging.Logger.LogWarning("No professional boost at slot " + slot.ToString() + " found");
            this.GetComponent<UIView>().Hide();
        }
    }

    /// <summary>
    /// The view hides when the request finishes, whether or not it succeeded, because the handler
    /// ignores the result.
    /// </summary>
    public void DismissBoost() => UIViewManager.Instance.WatchRequest(GameApi.Instance.DiscardBoost(this.CurrentBoost.Id), null).OnFinished += success => this.GetComponent<UIView>().Hide();

    private void OnViewShow() => this.StartCoroutine(this.UpdateTimeLabel());

    private void OnViewHide() => this.StopAllCoroutines();

    /// <summary>
    /// Refreshes every 0.5 s while shown, from the frame after the show, once Initialize has set
    /// the boost. OnViewHide stops it.
    /// </summary>
    private IEnumerator UpdateTimeLabel()
    {
        yield return null;
        while (this.CurrentBoost != null)
        {
            this.TimeLeftLabel.text = NumberFormatter.DurationByEndTime(this.CurrentBoost.End);
            yield return new WaitForSeconds(0.5f);
        }
    }
}
