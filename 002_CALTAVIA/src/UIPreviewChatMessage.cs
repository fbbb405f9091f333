/*
 * Fills one chat preview bubble with a sender name and message text.
 */
using UnityEngine;

public class UIPreviewChatMessage : MonoBehaviour
{
	public UILabel LabelName;
	public FFEmojiLabelAddon LabelPreviewText;

	public void Initialize(string name, string message, Color titleColor = default(Color))
	{
		// default(Color) means no colour was given, so the prefab's name colour stays.
		if (titleColor != default(Color))
		{
			this.LabelName.color = titleColor;
		}

		this.LabelName.text = name;
		this.LabelPreviewText.text = message;
	}
}
