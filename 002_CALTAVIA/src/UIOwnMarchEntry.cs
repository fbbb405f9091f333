/*
 * Shows one of the player's own troop movements as a list row and keeps it current. Initialize
 * stores the troop and fills icons, titles, target, unit count and button states from its Action
 * and Intention strings. The row calls Initialize again whenever GameApi reports an update for
 * that same troop. Update redraws the progress bar and its label every frame from the stored
 * troop. The button handlers pass the troop on to the view manager, the inventory picker or
 * GameApi.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIOwnMarchEntry : MonoBehaviour
{
	public UILabel MainLabel;
	public UILabel TargetLabel;
	public UILabel UnitsLabel;
	public UISprite TypeSprite;
	public UI2DSprite VehicleSprite;
	public UISprite ProgressBar;
	public UILabel ProgressLabel;
	public UIButton ButtonRetreat;
	public UIButton ButtonDetails;
	public UIButton ButtonMap;
	public UIButton ButtonSpeedup;	
	public UILabel VehicleLabel;
	
	/// <summary>
	/// Set by Initialize and read by Update and every button handler, so Initialize must run before
	/// the first Update.
	/// </summary>
	private PlayerTroops WatchedTroop;
	
	public Sprite VehicleSpeed;
	public Sprite VehicleResources;
	public Sprite VehicleTroops;
	public Sprite VehicleScout;
	public Sprite VehicleTransport;
	
	void Start()
	{
		// Subscribed in Start and removed in OnDestroy, so a destroyed row gets no further
		// updates.
		GameApi.Instance.OnPlayerTroopsUpdated += HandleOnPlayerTroopsUpdated;
	}
	void OnDestroy()
	{
		GameApi.Instance.OnPlayerTroopsUpdated -= HandleOnPlayerTroopsUpdated;
	}
	void HandleOnPlayerTroopsUpdated (PlayerTroops troops)
	{
		// Rows for other troops ignore the event; only the row holding the same troop redraws.
		if(troops == WatchedTroop)
		{
			DisableLogging.Logger.Log("Updating troop display...");
			
			Initialize(troops);
		}
	}
	/// <summary>
	/// Sums the counts of all unit types, e.g. {a:10, b:5} gives 15; a null dictionary gives 0.
	/// </summary>
	int GetUnitcount(Dictionary<string,int> units)
	{
		if(units!=null)
		{
			int count = 0;
			foreach(KeyValuePair<string,int> kvp in units)
			{
				count+=kvp.Value;
			}
			
			return count;
		}
		
		return 0;
	}
	public void Initialize (PlayerTroops troops)
	{
		var gameApi = GameApi.Instance;
		WatchedTroop = troops;
		
		// An Action or Intention that matches no branch leaves the sprite name the row already
		// had.
		if(TypeSprite!=null)
		{
			if(troops.Action=="RETURNING")
			{
				TypeSprite.spriteName = "action_returning";
			}
			else if(troops.Action == "DISPATCHED")
			{
				if(troops.Intention.StartsWith("ATTACK_"))
				{
					TypeSprite.spriteName = "action_attack";
				}
				else if(troops.Intention == "HARVEST")
				{
					TypeSprite.spriteName = "action_harvest";
				}
				else if(troops.Intention == "LEND")
				{
					TypeSprite.spriteName = "action_stationed";
				}
				else if(troops.Intention == "CAMP")
				{
					TypeSprite.spriteName = "action_camp";
				}
				else if(troops.Intention.StartsWith("SPY_"))
				{
					TypeSprite.spriteName = "action_spy";
				}
				else if(troops.Intention == "TRADE")
				{
					TypeSprite.spriteName = "action_resources";
				}
			}
			else if(troops.Action == "HARVESTING")
			{
				// For harvesting, the sprite name is the resource type's name in both branches,
				// whatever the resource class.
				if(troops.ResourceClass == ResourceClass.PACKAGE)
					TypeSprite.spriteName = troops.ResourceType.ToString();
				else
					TypeSprite.spriteName = troops.ResourceType.ToString();
			}
			else if(troops.Action=="CAMPING")
			{
				TypeSprite.spriteName = "action_camp";
			}
			else if(troops.Action=="STATIONED")
			{
				TypeSprite.spriteName = "action_stationed";
			}
		}
		
		// Retreat is disabled only for returning troops, and speedup is enabled only while they
		// are dispatched or returning.
		if(WatchedTroop.Action=="RETURNING")
			ButtonRetreat.isEnabled=false;
		else
			ButtonRetreat.isEnabled=true;
		
		if(WatchedTroop.Action=="DISPATCHED" || WatchedTroop.Action == "RETURNING")
			ButtonSpeedup.isEnabled=true;
		else
			ButtonSpeedup.isEnabled=false;
		
		// Found by the troop id and may be null; in that case the vehicle label keeps its old
		// text.
		BuildingInstance Vehicle = gameApi.GetVehicleByDispatchedId(troops.Id);
			
		if(VehicleLabel!=null)
		{
			if(Vehicle != null)
			{
				VehicleLabel.text = GarnetecLocalization.GetFormattedValue("ui.building_level", 
					Vehicle.Definition.DisplayName, Vehicle.Level);
			}
		}
		
		if(VehicleSprite!=null)
		{
			// A matching vehicle definition takes priority. The spy and trade sprites are used
			// only when no such vehicle matched, and otherwise the sprite stays unchanged.
			if(Vehicle!=null && Vehicle.Definition.name == "vehicle_troops")
			{
				VehicleSprite.sprite2D = VehicleTroops;
			}
			else if(Vehicle!=null && Vehicle.Definition.name == "vehicle_speed")
			{
				VehicleSprite.sprite2D = VehicleSpeed;
			}
			else if(Vehicle!=null && Vehicle.Definition.name == "vehicle_resources")
			{
				VehicleSprite.sprite2D = VehicleResources;
			}
			else if(troops.Intention.StartsWith("SPY_"))
			{
				VehicleSprite.sprite2D = VehicleScout;
			}
			else if(troops.Intention == "TRADE")
			{
				VehicleSprite.sprite2D = VehicleTransport;
			}
		}
		
		// For harvest marches, the PVE and ALLIANCE classes use the attack-city title and PACKAGE
		// uses the package title. Other classes and all other intentions use "march." plus the
		// intention, e.g. "march.CAMP".
		if(troops.Intention == "HARVEST" || troops.Intention == "ATTACK_HARVESTING")
		{
			if(troops.ResourceClass == ResourceClass.PVE)
			{
				MainLabel.text = GarnetecLocalization.GetFormattedValue(
					"ui.march_detail_title",GarnetecLocalization.GetFormattedValue("march.ATTACK_CITY") );	
			}
			else if(troops.ResourceClass == ResourceClass.ALLIANCE)
			{
				MainLabel.text = GarnetecLocalization.GetFormattedValue(
					"ui.march_detail_title", GarnetecLocalization.GetFormattedValue("march.ATTACK_CITY"));
			}
			else if(troops.ResourceClass == ResourceClass.PACKAGE)
			{
				MainLabel.text = GarnetecLocalization.GetFormattedValue(
					"ui.march_detail_title", GarnetecLocalization.GetFormattedValue("march.HARVEST_PACKAGE") );		
			}
			else
			{
				MainLabel.text = GarnetecLocalization.GetFormattedValue(
					"ui.march_detail_title", GarnetecLocalization.GetFormattedValue("march."+troops.Intention) );
			}
		}
		else
		{
			MainLabel.text = GarnetecLocalization.GetFormattedValue(
				"ui.march_detail_title", GarnetecLocalization.GetFormattedValue("march."+troops.Intention ));
		}
			
			
		// The target line always shows clamped coordinates. Its third value is the goal text for
		// OCCUPY, or the PVE class text for SPY_PVE without a target name. Other marches without a
		// target name get an empty string, and the rest show the target name.
		if(troops.Intention=="OCCUPY")
		{
			TargetLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_target",
				gameApi.ToClampedWorldCoordsX(troops.X), gameApi.ToClampedWorldCoordsY(troops.Y),
				GarnetecLocalization.GetFormattedValue("endgame.goal.goal_1"));
		}
		else if(string.IsNullOrEmpty(troops.TargetName))
		{
			if(troops.Intention!=null && troops.Intention=="SPY_PVE")
				TargetLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_target",
					gameApi.ToClampedWorldCoordsX(troops.X), gameApi.ToClampedWorldCoordsY(troops.Y),
					GarnetecLocalization.GetFormattedValue("ui.report.resourceclass_PVE"));
			else
				TargetLabel.text = GarnetecLocalization.GetFormattedValue(
					"ui.march_detail_target", gameApi.ToClampedWorldCoordsX(troops.X), gameApi.ToClampedWorldCoordsY(troops.Y), string.Empty);
		}
		else
		{
			TargetLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_target",
				gameApi.ToClampedWorldCoordsX(troops.X), gameApi.ToClampedWorldCoordsY(troops.Y), troops.TargetName);
		}
		
		// Spy and trade marches show no unit count and get the details button disabled; the trade
		// check lowercases the intention first.
		if(troops.Intention.StartsWith("SPY_") || troops.Intention.ToLower() == "trade")
		{
			UnitsLabel.text = string.Empty;
			ButtonDetails.isEnabled = false;
		}
		else
		{
			UnitsLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_unitcount", NumberFormatter.Number( GetUnitcount(troops.Units)) );
		}
	}
	
	void Update()
	{
		if(ProgressBar!=null)
		{
			// stationed troops have no pending actions
			if("STATIONED".Equals(WatchedTroop.Action))
			{
				ProgressLabel.text = GarnetecLocalization.GetFormattedValue("ui.troops_stationed_at", WatchedTroop.TargetName);
				ProgressBar.fillAmount = 1f;
			}
			else if("CAMPING".Equals(WatchedTroop.Action))
            {
                ProgressLabel.text = GarnetecLocalization.GetFormattedValue("task.CAMPING_CAMP", WatchedTroop.TargetName);
                ProgressBar.fillAmount = 1f;
            }
            else if (WatchedTroop.Action == "HARVESTING" && WatchedTroop.ResourceClass != ResourceClass.PACKAGE)
			{
				// use percent to calculate building current resources.
				ProgressBar.fillAmount = WatchedTroop.ProgressPercent;
				// The amount is capacity times progress, capped at capacity, then floored.
				// Capacity 1000 with progress 0.4567 shows 456 / 1000, and progress 1.2 shows 1000
				// / 1000.
				float value = Mathf.Min(WatchedTroop.ResourceCapacity * WatchedTroop.ProgressPercent, WatchedTroop.ResourceCapacity);
				ProgressLabel.text = NumberFormatter.Number(Mathf.FloorToInt(value)) + " / " + NumberFormatter.Number(WatchedTroop.ResourceCapacity);
			}
			else
			{
				// The remaining time is End minus server time, divided by 1000; a difference of
				// 90000 gives 90 to the duration formatter.
				ProgressLabel.text = NumberFormatter.Duration(Convert.ToInt32((WatchedTroop.End - GameApi.Instance.GetServerTime())/1000));
				ProgressBar.fillAmount = WatchedTroop.ProgressPercent;
			}
		}
	}
	
	public void ShowOnMap()
	{
		UIViewManager.Instance.JumpToMarch(WatchedTroop);
	}
	public void ShowDetails()
	{
		UIViewManager.Instance.ShowOwnTroopDetails(WatchedTroop);
	}
	public void ShowSpeedup()
	{
		// Opens the inventory picker for march-speed items; the picked item comes back through
		// OnItemUsed.
		if(WatchedTroop!=null) UIUserInventoryList.Instance.RequestInput(ItemTypes.MarchSpeed, OnItemUsed);
	}
	public void DoRetreat()
	{
		// Troops that are camping, harvesting, stationed or occupying are recalled at once. Any
		// other action goes through the recall dialog first. Action is lowercased, so its case
		// does not matter.
		if( 
			WatchedTroop.Action.ToLower()=="camping" || 
			WatchedTroop.Action.ToLower()=="harvesting" ||
			WatchedTroop.Action.ToLower()=="stationed" ||
			WatchedTroop.Action.ToLower()=="occupying")
		{
			// recall immediately, no confirm dialog
			GameApi.Instance.RecallTroops(WatchedTroop.Id, true);
		}
		else 
		{
			UIViewManager.Instance.ShowRecallTroopsModal(WatchedTroop);
		}
	}
	
	public void OnItemUsed(ItemDefinition item)
	{
		DisableLogging.Logger.Log("MARCH OVERVIEW ITEM USED " + item.Key);
		// Sends the speedup for the watched troop with the picked item's key, and does nothing
		// when no troop is set.
		if(WatchedTroop!=null) GameApi.Instance.SpeedupTroops(WatchedTroop.Id, item.Key);
	}
}
