using UnityEngine;

/// <summary>
/// Holds no logic of its own.
/// </summary>
public class UIMissionSubheader : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
}
