/*
 * Waits until the end of the first frame, then repositions the UITable on this object.
 */
using UnityEngine;
using System.Collections;

public class UIRefreshAfterStart : MonoBehaviour
{
	IEnumerator Start ()
	{
		yield return new WaitForEndOfFrame();
		GetComponent<UITable>().Reposition ();
	}
}
