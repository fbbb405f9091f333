/*
 * Fills two troop lists and a capacity bar for a lodging view: troops this player has lent out,
 * and guest troops received. Start subscribes to troop and guest events on GameApi and makes each
 * table reset its scroll view after repositioning; OnDestroy removes the same handlers. Each
 * refresh clears its table and rebuilds it from GameApi's current data.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UILodgingInfo : MonoBehaviour
{
	public UITable UnitTableReceived;
	public UITable UnitTableSent;
	public GameObject TroopsReceivedPrefab;
	public GameObject TroopsSentPrefab;
	public UISprite ProgressBar;
	public UILabel ProgressBarLabel;

	private void Start()
	{
		GameApi.Instance.OnPlayerTroopsAdded += OnPlayerTroopsUpdated;
		// Additions and removals both lead to the same full rebuild.
		GameApi.Instance.OnPlayerTroopsRemoved += OnPlayerTroopsUpdated;
		GameApi.Instance.IncomingCollisions.OnGuestTroops += OnIncomingCollisionsHandler;

		var scroll1 = UnitTableReceived.GetComponentInParent<UIScrollView>();

		if (scroll1 != null)
		{
			UnitTableReceived.onReposition = scroll1.ResetPosition;
		}

		var scroll2 = UnitTableSent.GetComponentInParent<UIScrollView>();
		if (scroll2 != null)
		{
			UnitTableSent.onReposition = scroll2.ResetPosition;
		}
	}

	void OnDestroy()
	{
		GameApi.Instance.OnPlayerTroopsAdded -= OnPlayerTroopsUpdated;
		GameApi.Instance.OnPlayerTroopsRemoved -= OnPlayerTroopsUpdated;
		GameApi.Instance.IncomingCollisions.OnGuestTroops -= OnIncomingCollisionsHandler;
	}

	void OnPlayerTroopsUpdated(PlayerTroops troops)
	{
		RefreshTroops();
	}

	void OnIncomingCollisionsHandler(List<IncomingTroops> troops)
	{
		RefreshIncoming();
	}

	void OnShowInfo()
	{
		DisableLogging.Logger.Log("Show lodging info.");
		RefreshTroops();
		RefreshIncoming();
	}

	private void RefreshTroops()
	{
		UnitTableSent.ClearContent();

		foreach (var t in GameApi.Instance.Troops)
		{
			DisableLogging.Logger.Log("INTENTION " + t.Value.Intention);

			// Case-insensitive match; troops with any other intention are left out of the sent
			// list.
			if (t.Value.Intention.ToLower() == "lend")
			{
				UnitTableSent.AddChildPrefab<UIOwnMarchEntry>(TroopsSentPrefab).Initialize(t.Value);
			}
		}
	}

	private void RefreshIncoming()
	{
		DisableLogging.Logger.Log("Found " + GameApi.Instance.IncomingCollisions.Guests.Count + " guest troops");

		UnitTableReceived.ClearContent();
		// The capacity modifier is truncated to an int before use.
		var lodgingSize = (int) GameApi.Instance.Modifiers.GetModifier(ModifierType.troopsCapacity);
		var currentUnits = 0;

		foreach (var guests in GameApi.Instance.IncomingCollisions.Guests)
		{
			currentUnits += guests.UnitCount;
			UnitTableReceived.AddChildPrefab<UIIncomingMarchEntry>(TroopsReceivedPrefab).Initialize(guests, false);
		}
		// Float division: 1500 guests against a capacity of 2000 gives a fill of 0.75. A capacity
		// of 0 gives infinity, or NaN when there are no guests either.
		ProgressBar.fillAmount = (float) currentUnits / lodgingSize;
		ProgressBarLabel.text = string.Format("{0} / {1}",
			NumberFormatter.Number(currentUnits),
			NumberFormatter.Number(lodgingSize));
	}
}
