/*
 * Forwards this object's selection changes to the assigned FFEmojiLabelAddon.
 */
using UnityEngine;

public class FFUInputSelectionListener : MonoBehaviour {

	public FFEmojiLabelAddon target;

	protected virtual void OnSelect(bool isSelected)
	{
		target.OnUIInputSelectionChanged (isSelected);
	}
}
