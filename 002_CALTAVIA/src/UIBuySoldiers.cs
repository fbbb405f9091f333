using UnityEngine;

public class UIBuySoldiers : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Asks the server to buy soldiers.
	/// </summary>
	public void Buy() {
        GameApi.Instance.BuySoldiers();
    }
}
