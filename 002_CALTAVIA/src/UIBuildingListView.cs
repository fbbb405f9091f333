/*
 * Rebuilds the building list from a list of definitions, and can highlight one entry by key after
 * a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBuildingListView : MonoBehaviour 
{
	public GameObject ItemPrefab;
	public UITable TableRoot;
	
	void OnEnable()
	{
	}
	
	public void Populate(List<BuildingDefinition> buildings)
	{
		// remove all children
		TableRoot.GetChildList().ForEach (t => Destroy (t.gameObject));
		
		
		foreach (var item in buildings)
		{
			// Unique buildings the player already owns are left out.
			if (item.Unique && GameApi.Instance.GetBuildingByKey (item.Id) != null)
				continue;

			GameObject entry = NGUITools.AddChild(TableRoot.gameObject, ItemPrefab);
			
			entry.GetComponent<UIBuildingListEntry>().DisplayBuildingData(item);
		}
		
		// Lays the table out at once and also asks for another layout, since destroyed children
		// are only removed at the end of the frame.
		TableRoot.Reposition ();
		TableRoot.repositionNow = true;
	}
	
	public void ShowHint(string buildingKey)
	{
		StartCoroutine(_ShowHint(buildingKey));
	}
	
	IEnumerator _ShowHint(string buildingKey)
	{
		yield return new WaitForEndOfFrame(); // wait for data.buildings to arrive so building descriptors are valid
		// Three end-of-frame waits in total give the entries time to exist. Only the first entry
		// whose id matches gets the hint.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		UIBuildingListEntry[] childEntries = TableRoot.GetComponentsInChildren<UIBuildingListEntry>();
		
		foreach(UIBuildingListEntry childEntry in childEntries)
		{
			if(childEntry.CurrentBuilding != null && childEntry.CurrentBuilding.Id == buildingKey)
			{
				childEntry.ShowHint();
				break;
			}
		}
	}
}
