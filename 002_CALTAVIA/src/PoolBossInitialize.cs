using UnityEngine;

public class PoolBossInitialize : MonoBehaviour 
{
	private static bool Initialized = false;
	// Use this for initialization
	void Start () 
	{
		// Runs from Start, so pool setup happens after every Awake in the scene.
		PoolBoss.Instance.Initialize();
	}
}
