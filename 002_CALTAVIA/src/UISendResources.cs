/*
 * Initialize sets each slider's maximum to the stored count of its resource type and resets it to
 * 0; Update enables sending only while some slider is above 0, and Submit sends five amounts and
 * closes the view after a successful request.
 */
using CALTAVIA.Network.Messages;
using UnityEngine;

/// <summary>
/// Sends resources to another player; one slider per resource type, each up to the amount stored.
/// </summary>
public class UISendResources : MonoBehaviour
{
	public UILabeledSlider[] Sliders;

	public UILabel TargetLabel;
	public UILabel TaxLabel;

	public UIButton SubmitButton;

	string TargetName;
	long TargetId;
	bool ShieldLossOk;

	public void Initialize(string name, long targetId, int x, int y, bool shieldLossOk)
	{
		TargetName = name;
		TargetId = targetId;
		ShieldLossOk = shieldLossOk;

		TargetLabel.text = GarnetecLocalization.GetFormattedValue("ui.send_resources_target", name,
			GameApi.Instance.ToClampedWorldCoordsX(x), GameApi.Instance.ToClampedWorldCoordsY(y));
		TaxLabel.text = GarnetecLocalization.GetFormattedValue("ui.send_resources_tax", GameApi.Instance.Modifiers.GetModifier(ModifierType.transportTax));

		for (int i = 0; i < Sliders.Length; i++)
		{
			// Slider i maps to resource TYPE_1 + i, so slider order must match the enum order.
			Sliders[i].MaxValue = GameApi.Instance.ResourceCountByType(ResourceType.TYPE_1 + i);
			Sliders[i].SetValue(0);
		}
	}

	long Amount(int index)
	{
		// Fewer than five sliders sends 0 for the missing types; for example, with three sliders
		// Amount(3) and Amount(4) are 0.
		return index < Sliders.Length ? Sliders[index].Value : 0;
	}

	void Update()
	{
		long sum = 0;
		for (int i = 0; i < Sliders.Length; i++)
		{
			sum += Sliders[i].Value;
		}
		SubmitButton.isEnabled = sum > 0;
	}

	public void Submit()
	{
		UIViewManager.Instance.WatchRequest(GameApi.Instance.DispatchResources(ShieldLossOk, TargetId, Amount(0), Amount(1), Amount(2), Amount(3), Amount(4))).OnFinished += delegate(bool success)
		{
			if (success)
			{
				UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.resources_sent", TargetName));
				GetComponent<UIView>().Hide();
			}
		};
	}
}
