using UnityEngine;

/// <summary>
/// Holds the text of the label it sits on, emoji included. While an input edits the label, the
/// label keeps the typed text; when the input lets go, that text becomes this text.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class FFEmojiLabelAddon : MonoBehaviour {

	private UILabel mLabel;
	private string mText;
	private bool Editing;

	public UILabel label {
		get {
			if (mLabel == null)
				mLabel = GetComponent<UILabel>();
			return mLabel;
		}
	}

	public string text {
		get { return mText ?? label.text; }
		set {
			mText = value ?? string.Empty;
			UpdateText();
		}
	}

	public Color color {
		get { return label.color; }
		set { label.color = value; }
	}

	public NGUIText.Alignment alignment {
		get { return label.alignment; }
		set {
			label.alignment = value;
			UpdateText();
		}
	}

	public void UpdateText() {
		if (!Editing && mText != null)
			label.text = mText;
	}

	public void UpdateAnchors() {
		label.UpdateAnchors();
		UpdateText();
	}

	public void OnUIInputSelectionChanged(bool isSelected) {
		Editing = isSelected;
		if (!isSelected) {
			mText = label.text;
			UpdateText();
		}
	}
}
