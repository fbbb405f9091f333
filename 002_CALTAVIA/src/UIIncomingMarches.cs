/*
 * Lists incoming troops as UIIncomingMarchEntry rows in a table. The list is built once in Start
 * and rebuilt whenever IncomingCollisions raises OnIncomingTroops. Each rebuild clears the table,
 * adds one row per troop, and shows NoIncomingLabel only when the list is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;

using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public class UIIncomingMarches : MonoBehaviour {

	public UITable IncomingMarchesTable;
	public GameObject EntryPrefab;
	
	public UIView DetailView;	
	public UILabel DetailLabel;
	public UILabel NoIncomingLabel;
	
	void Start()
	{
		HandleOnIncomingTroops(GameApi.Instance.IncomingCollisions.Incoming);
		// Removing a handler with a new delegate in OnDestroy still works, because delegates
		// compare equal on target and method.
		GameApi.Instance.IncomingCollisions.OnIncomingTroops += new GameApi.IncomingCollisionsData.IncomingTroopsHandler(HandleOnIncomingTroops);
	}
	
	void HandleOnIncomingTroops (List<IncomingTroops> troops)
	{
		// The passed list is ignored; UpdateView rereads IncomingCollisions.Incoming.
		UpdateView();
	}
	
	void UpdateView()
	{
		IncomingMarchesTable.ClearContent();
		
		if( GameApi.Instance.IncomingCollisions.Incoming != null)
		{
			foreach (IncomingTroops troop in GameApi.Instance.IncomingCollisions.Incoming)
			{
				var entry = IncomingMarchesTable.AddChildPrefab<UIIncomingMarchEntry>(EntryPrefab);
				// true marks rows as monitoring-station rows, so they show coordinates and apply
				// its rules.
				entry.Initialize(troop, true);
			}
		}
		
		if(GameApi.Instance.IncomingCollisions.Incoming != null && GameApi.Instance.IncomingCollisions.Incoming.Count > 0)
		{
			NoIncomingLabel.enabled = false;
		}
		else
		{
			NoIncomingLabel.enabled = true;
		}
	}
	
	void OnDestroy()
	{
		GameApi.Instance.IncomingCollisions.OnIncomingTroops -= new GameApi.IncomingCollisionsData.IncomingTroopsHandler(HandleOnIncomingTroops);	
	}
}
