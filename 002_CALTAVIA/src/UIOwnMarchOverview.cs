/*
 * Lists every active troop of the player and shows how many are out against the troops-count
 * modifier. The whole table is rebuilt when a troop is added or removed and on OnViewShow. After
 * that, each row keeps itself current through its own update subscription.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using System;

public class UIOwnMarchOverview : MonoBehaviour
{
	public UITable MarchesTable;
	public GameObject EntryPrefab;
	public UILabel MarchCount;
	
	void Start()
	{
		GameApi.Instance.OnPlayerTroopsAdded += UpdateView;
		GameApi.Instance.OnPlayerTroopsRemoved += UpdateView;
	}
	
	void OnDestroy()
	{
		GameApi.Instance.OnPlayerTroopsAdded -= UpdateView;
		GameApi.Instance.OnPlayerTroopsRemoved -= UpdateView;
	}
	
	/// <summary>
	/// The troop argument is ignored, since the table is rebuilt whole.
	/// </summary>
	void UpdateView (CALTAVIA.Network.Objects.PlayerTroops troop)
	{
		UpdateView();
	}
	
	void OnViewShow()
	{
		UpdateView();
	}
	
	void UpdateView()
	{
		MarchCount.text = GarnetecLocalization.GetFormattedValue("ui.active_operations",
			GameApi.Instance.Troops.Count, GameApi.Instance.Modifiers.GetModifier(ModifierType.troopsCount));
		
		MarchesTable.ClearContent();
        foreach(var kvp in GameApi.Instance.Troops)
		{
			var entry = MarchesTable.AddChildPrefab<UIOwnMarchEntry>(EntryPrefab);
			entry.Initialize(kvp.Value);
		}
	}
}
