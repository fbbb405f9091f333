using UnityEngine;

/// <summary>
/// A marker component. It has no behaviour of its own.
/// </summary>
public class UIIgnoreRowColor : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
