using UnityEngine;

/// <summary>
/// Gold glow on a label, added and removed as a style (UIWidget.ApplyStyle/RemoveStyle). The
/// label's own effect comes back when the style is removed.
/// </summary>
public class FFLabelGoldFx : MonoBehaviour
{
	public Color GoldColor = new Color(1f, 0.84f, 0f, 1f);

	private UILabel Label;
	private UILabel.Effect PreviousEffect;
	private Color PreviousEffectColor;

	void OnEnable()
	{
		Label = GetComponent<UILabel>();
		if(Label == null)
		{
			return;
		}
		PreviousEffect = Label.effectStyle;
		PreviousEffectColor = Label.effectColor;
		Label.effectStyle = UILabel.Effect.Outline;
		Label.effectColor = GoldColor;
	}

	void OnDisable()
	{
		if(Label == null)
		{
			return;
		}
		Label.effectStyle = PreviousEffect;
		Label.effectColor = PreviousEffectColor;
	}
}
