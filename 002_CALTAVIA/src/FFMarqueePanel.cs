using UnityEngine;

/// <summary>
/// Scrolls its label from the right edge of the panel to the left and starts over once the label
/// has left the panel.
/// </summary>
[RequireComponent(typeof(UIPanel))]
public class FFMarqueePanel : MonoBehaviour {

	public UILabel Label;
	public float Speed = 50f;

	private UIPanel Panel;

	public string Text {
		get { return Label.text; }
		set {
			Label.text = value;
			Restart();
		}
	}

	void Awake() {
		Panel = GetComponent<UIPanel>();
	}

	void Update() {
		Vector3 position = Label.transform.localPosition;
		position.x -= Speed * Time.deltaTime;
		Label.transform.localPosition = position;
		if (position.x < -(Panel.width + Label.width) / 2f)
			Restart();
	}

	private void Restart() {
		if (Panel == null)
			Panel = GetComponent<UIPanel>();
		Vector3 position = Label.transform.localPosition;
		position.x = (Panel.width + Label.width) / 2f;
		Label.transform.localPosition = position;
	}
}
