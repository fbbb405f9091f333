/*
 * Progress bar with text labels at logical thresholds (Position). DoLayout places the labels
 * across the sprite width and gives each the share of the visual bar (Weight) that leads up to it.
 * SetFill then maps a logical fill to a visual fill piecewise through those weights. AddLabel adds
 * a label, reruns layout and reapplies the last fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILabeledProgressBar : MonoBehaviour {
	public UISprite ProgressBarSprite;
	public GameObject LabelPrefab;
	public float OffsetY;
	
	public List<UILabeledProgressBarLabel> ActiveLabels;

	float FillAmount = 0f;

	public void AddLabel (float position, string text) {
		if (ActiveLabels == null) {
			ActiveLabels = new List<UILabeledProgressBarLabel> ();
		}

		var go = NGUITools.AddChild (this.gameObject, LabelPrefab);
		var label = go.GetComponent<UILabel> ();
		label.text = text;

		ActiveLabels.Add (new UILabeledProgressBarLabel { 
				Label = label, 
				Position = position, 
				RealPosition = 0, 
				Weight = 0
		});

		DoLayout ();

		SetFill (FillAmount);
	}

	public void DoLayout () {

		// Labels are sorted by Position first, because each Weight depends on the previous
		// threshold.
		if (ActiveLabels.Count > 0) {
			float width = GetComponent<UISprite>().width ;
			ActiveLabels.Sort(delegate(UILabeledProgressBarLabel x, UILabeledProgressBarLabel y) {
				if(x.Position > y.Position)
				{
					return 1;
				}
				if(x.Position < y.Position)
				{
					return -1;
				}
				return 0;
			});
			
			// First pass: labels are packed side by side, starting half a label width in.
			float realPosX = 0;

			float labelWidth = 0;
			float prevPos = 0;
			foreach (var item in ActiveLabels) {
				labelWidth = item.Label.width;
				if(realPosX == 0) realPosX+=labelWidth/2f;

				item.RealPosition = realPosX;
				item.Label.transform.localPosition = new Vector3 (item.RealPosition, OffsetY, 0F);
				realPosX += labelWidth;

				item.Weight = item.Position-prevPos;
				prevPos = item.Position;
			}

			// Example: width 300 with two 60-wide labels at 0.5 and 1. The packed x values are 30
			// and 90, and realPosX is 150, so fillWidth is 300 + 60 - 150 = 210.
			float fillWidth = width + labelWidth - realPosX;

			if(fillWidth > 0)
			{
				int count2 = 1;
				float prevWeight = 0;
				foreach (var item in ActiveLabels) {
					// Continuing the example: the labels move to 30 + 105 = 135 and min(90 + 210,
					// 300) = 300, giving weights 0.45 and 0.55.
					item.RealPosition = Mathf.Min(item.RealPosition + fillWidth * item.Position, width);
					item.Label.transform.localPosition = new Vector3 (item.RealPosition, OffsetY, 0F);
					item.Weight = item.RealPosition/width - prevWeight;
					prevWeight += item.Weight;
					count2++;
				}
			}
			else
			{
				int count2 = 1;
				// When the packed labels overflow, they are spread evenly; label i sits at i *
				// width / count.
				float dX = width / ActiveLabels.Count;
				float prevWeight = 0;
				foreach (var item in ActiveLabels) {
					item.RealPosition = dX * count2;
					item.Label.transform.localPosition = new Vector3 (item.RealPosition, OffsetY, 0F);
					item.Weight = item.RealPosition/width - prevWeight;
					prevWeight += item.Weight;
					count2++;
				}
			}
		}
	}

	public void SetFill(float fillAmount)
	{
		FillAmount = fillAmount;

		if (ActiveLabels != null) {

			float targetPosition = 0;
			float prevPosition = 0;
			UILabeledProgressBarLabel current = null;
			// Passed thresholds add their full weight. The first threshold beyond the fill adds a
			// proportional part, so a fill of 0.75 in the example gives 0.45 + 0.55 * 0.25 / 0.5 =
			// 0.725.
			foreach (var item in ActiveLabels) {

				current = item;
				if(item.Position > fillAmount)
				{
					targetPosition+=item.Weight * ((fillAmount - prevPosition) / (item.Position - prevPosition));
					break;
				}
				else
				{
					targetPosition+=item.Weight;
					prevPosition = item.Position;
				}
			}
			
			// With no labels the sprite is left untouched.
			if(current != null)
			{
				ProgressBarSprite.fillAmount = targetPosition;
			}
		}
	}

	[AddComponentMenu("Clear")]
	public void ClearAll()
	{
		if (ActiveLabels != null) {
			foreach (var item in ActiveLabels) {
				NGUITools.Destroy(item.Label.gameObject);
			}
			ActiveLabels.Clear ();
		}
	}

	/// <summary>
	/// Position is the logical threshold, RealPosition the local x coordinate and Weight the share
	/// of the visual bar.
	/// </summary>
	public class UILabeledProgressBarLabel {
		public UILabel Label;
		public float Position;
		public float RealPosition;
		public float Weight;
	}
}
