/*
 * Stores the sibling widget and a false hidden flag on start.
 */
using UnityEngine;

public class UICulled : MonoBehaviour
{
	private UIWidget Widget;
	private bool Hidden;
		
	void Start()
	{
		Hidden = false;
		Widget = gameObject.GetComponent<UIWidget>();
	}
}
