/*
 * Asks the nearest ancestor UITable to re-lay out its children, once at Start and again whenever
 * UpdateAnchors is called.
 */
using UnityEngine;

public class FFTableMember : MonoBehaviour 
{
	UITable	ParentTable;

	public FFTableMember() { }

	void Start()
	{
		ParentTable = GetComponentInParent<UITable>();

		if (ParentTable == null)
		{
			Debug.LogWarning("FFTableMember could not find a parent UITable");
		}
		else
		{
			ParentTable.Reposition();
		}
	}

	public void UpdateAnchors()
	{
		if (ParentTable != null)
		{
			ParentTable.Reposition();
		}
	}
}
