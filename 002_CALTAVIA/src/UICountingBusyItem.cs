/*
 * Counts outstanding jobs for a busy indicator: Busy adds one and Done subtracts one from a count
 * seeded by InitialValue. The object is active only while the count is above zero.
 */
using UnityEngine;

public class UICountingBusyItem : MonoBehaviour {
	public int InitialValue;
	private int Value;

	private void Awake() {
		Value = InitialValue;
		gameObject.SetActive(0 < Value);
	}
	
	public void Busy() {
		gameObject.SetActive(0 < ++Value);
	}

	public void Done() {
		gameObject.SetActive(0 < --Value);
	}

	public static void Busy(GameObject obj) {
		// Does nothing when the object is null or has no such component.
		UICountingBusyItem item = (obj == null) ? null : obj.GetComponent<UICountingBusyItem>();

		if (item)
			item.Busy();
	}

	public static void Done(GameObject obj) {
		UICountingBusyItem item = (obj == null) ? null : obj.GetComponent<UICountingBusyItem>();

		if (item)
			item.Done();
	}
}
