/*
 * Provides the equipment rules and state for vehicles. It reads the slot, recycle, boost and
 * upgrade tables, converts equipment points to credits piecewise-linearly, and derives the
 * retrieval counters from _PlayerStatus and server time. It also sends the equipment requests.
 * StartFeatureEquipment subscribes to server messages that rewrite the retrieval counters and the
 * Equipment slot arrays of the matching building in Buildings. Events are raised only when
 * something actually changed. GetEquipmentProperty totals a modifier over a vehicle's slots and
 * counts boosted slots at 1.5 times their value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public partial class GameApi : MonoBehaviour
{
	#region Equipment
	public event EquipmentAssignedHandler OnEquipmentAssigned;
	public event EquipmentBoostedHandler OnEquipmentBoosted;
	
	public EquipmentSlotType GetEquipmentSlotType(int slotIndex)
	{
		// GetLength(0) is the row count of the 2D table; column 0 holds the slot type and column 1
		// the unlock level, and any index outside the rows yields NONE.
		if(slotIndex >= 0 && slotIndex < EquipmentSlotData.GetLength(0))
			return (EquipmentSlotType)EquipmentSlotData[slotIndex, 0];
		
		return EquipmentSlotType.NONE;		
	}
	
	public int GetEquipmentSlotUnlockLevel(int slotIndex)
	{
		// This uses the same row bounds as GetEquipmentSlotType; an out-of-range slot reports
		// unlock level 0.
		if(slotIndex >= 0 && slotIndex < EquipmentSlotData.GetLength(0))
			return EquipmentSlotData[slotIndex, 1];
		
		return 0;
	}	

	public float GetJunkForResource(ResourceType type, int value)
	{
		return GetJunkForResource(type, (float)value);
	}

	public float GetJunkForResource(ResourceType type, float value)
	{
		// Resource types without a case keep rate 0 and so give 0 junk.
		double rate = 0;

		switch(type)
		{
		case ResourceType.TYPE_2: rate = 0.05; break;
		case ResourceType.TYPE_3: rate = 0.05; break;
		case ResourceType.TYPE_4: rate = 0.06; break;
		case ResourceType.TYPE_5: rate = 0.08; break;
		}

		// For example, TYPE_4 with 1000 gives 60, and TYPE_2 with 30 gives 1.5, which rounds away
		// from zero to 2.
		return (float)Math.Round(value * rate, MidpointRounding.AwayFromZero);
	}
	
	public int GetCreditsForEqPoints(int eqPoints)
	{
		// Each row holds a credits value in column 0 and a points value in column 1. The loop
		// walks down from the last row and stops at the first row whose points are at or below
		// eqPoints; idx becomes -1 when none qualify.
		int length = CreditsForEqPoints.GetLength(0);
		int idx = length-1;
		
		for( ; idx >= 0; idx--)
		if(CreditsForEqPoints[idx,1] <= eqPoints)
			break;
		
		// Above the last row, or below the first, credits scale by that row's ratio. With a last
		// row of (30, 300), 600 points give ceil(600*30/300) = 60.
		if(idx == (length-1))
			return Mathf.CeilToInt((float)eqPoints * CreditsForEqPoints[length-1,0] / CreditsForEqPoints[length-1,1]);
		else if(idx < 0)
			return Mathf.CeilToInt((float)eqPoints * CreditsForEqPoints[0,0] / CreditsForEqPoints[0,1]);
		
		// Between rows the value is interpolated linearly and rounded up. With rows (10, 100) and
		// (30, 300), 200 points give 10 + 100*20/200 = 20.
		return Mathf.CeilToInt((float)CreditsForEqPoints[idx,0] + (float)(eqPoints - CreditsForEqPoints[idx,1]) * (CreditsForEqPoints[idx+1,0]-CreditsForEqPoints[idx,0]) / (CreditsForEqPoints[idx+1,1]-CreditsForEqPoints[idx,1]));
	}
	
	public int GetEquipmentRecyclingPoints(int quality, int level)
	{
		// Level is a 1-based row index into the jagged table and quality a 0 to 4 column; anything
		// outside either range returns 0.
		if(level < 1 || level > EquipmentRecycleData.Length)
			return 0;
		
		if(quality < 0 || quality > 4)
			return 0;
		
		return EquipmentRecycleData[level-1][quality];		
	}
	
	public int GetEquipmentBoostPoints(int quality, int level)
	{
		if(level < 1 || level > EquipmentBoostData.Length)
			return 0;
		
		if(quality < 0 || quality > 4)
			return 0;
		
		return EquipmentBoostData[level-1][quality];		
	}
	
	public int GetEquipmentUpgradeCost(int quality, int level)
	{
		if(level < 1 || level > EquipmentUpgradeData.Length)
			return 0;
		
		if(quality < 0 || quality > 4)
			return 0;
		
		// Upgrade rows interleave two values per quality: column quality*2 holds the cost and
		// quality*2+1 the time.
		return EquipmentUpgradeData[level-1][quality*2];
	}

	public int GetEquipmentUpgradeSeconds(int quality, int level)
	{
		if(level < 1 || level > EquipmentUpgradeData.Length)
			return 0;
		
		if(quality < 0 || quality > 4)
			return 0;
		
		// The stored time value is multiplied by 60 to give seconds.
		return EquipmentUpgradeData[level-1][quality*2+1]*60;
	}
	
	public int EquipmentPoints
	{
		get
		{
			return _PlayerStatus != null ? _PlayerStatus.EqPoints : 0;
		}
	}

	public int EquipmentRetrieveResetSeconds
	{
		get
		{
			if(_PlayerStatus == null)
				return (0);
			
			// EqTime plus RetrieveIntervalMs is the reset moment in milliseconds. The remaining
			// time is truncated to whole seconds and never goes below 0.
			return Math.Max(0, (int)((_PlayerStatus.EqTime+RetrieveIntervalMs-GetServerTime()) / 1000));
		}
	}

	public int EquipmentRetrieveCount
	{
		get
		{			
			if(_PlayerStatus == null)
				return (0);
			
			// Once the reset moment has passed, the count reads 0 even though EqCount itself has
			// not been cleared.
			return (_PlayerStatus.EqTime+RetrieveIntervalMs <= GetServerTime()) ? 0 : _PlayerStatus.EqCount;
		}
	}

	public int EquipmentRetrieveCredits
	{
		get { return GetCreditsForEqPoints(EquipmentRetrieveCost); }
	}

	public int EquipmentRetrieveCost
	{
		get
		{
			// The index is clamped to the last entry, so counts past the table's end reuse the
			// final cost.
			return EquipmentRetrievePoints[Math.Min(EquipmentRetrieveCount, EquipmentRetrievePoints.Length-1)];
		}
	}

	// Tally up all modifiers for a given vehicle
	public double GetEquipmentProperty(long vehicleId, ModifierType type)
	{
		long nowMs = GetServerTime();
		double value = 0;
		
		foreach(PlayerBuilding building in Buildings.Values)
		{
			if(building.Id != vehicleId || building.Equipment == null)
				continue;
			
			// For each piece of equipment
			foreach(PlayerBuilding.SlotEntry entry in building.Equipment)
			{
				// Slots whose key has no item definition add nothing.
				ItemDefinition item = GameMetaData.FindItem(entry.Key);				
				if(item == null)
					continue;

				// Boost holds an expiry time in milliseconds. Only an expiry still in the future
				// applies the 1.5 factor, so a Boost of 0 counts as unboosted.
				value += item.GetModifierValue(type.ToString(), 0) * (entry.Boost <= nowMs ? 1f : 1.5f);
			}
		}
		
		return value;
	}

	public ReceiveEquipment ReceiveEquipment(bool useCredits)
	{
		return Client.Send(new ReceiveEquipment(useCredits));
	}
	
	// Upgrade piece of equipment
	public UpgradeEquipment UpgradeEquipment(string key, bool useCredits)
	{
		return Client.Send(new UpgradeEquipment(key, useCredits));
	}

	// Remove equipment
	public RemoveEquipment RemoveEquipment(long vehicleId, int slotIndex)
	{
		return Client.Send(new RemoveEquipment(vehicleId, slotIndex));
	}

	// Assign equipment
	public AssignEquipment AssignEquipment(long vehicleId, int slotIndex, string key)
	{
		return Client.Send(new AssignEquipment(vehicleId, slotIndex, key));
	}

	// Recycle equipment
	public RecycleEquipment RecycleEquipment(string key)
	{
		return Client.Send(new RecycleEquipment(key));
	}
	public RecycleEquipment RecycleEquipment(Dictionary<string, int> dict)
	{
		return Client.Send(new RecycleEquipment(dict));
	}

	// Boost equipment
	public BoostEquipment BoostEquipment(long vehicleId, int slotIndex, bool useCredits=false)
	{
		return Client.Send(new BoostEquipment(vehicleId, slotIndex, useCredits));
	}

	void StartFeatureEquipment()
	{
		// Add eq points
		RewardsReceived.OnEvent += delegate(RewardsReceived data)
		{
			// Args[1] carries the new count and Args[2] the new time. prev is read before the
			// overwrite, so listeners get both the old and the new values.
			if(data.Data.Type == "CollectEquipment")
			{
				int prev = EquipmentRetrieveCount;
				
				_PlayerStatus.EqCount = Convert.ToInt32(data.Data.Args[1]);
				_PlayerStatus.EqTime = Convert.ToInt64(data.Data.Args[2]);
				
				if(OnEquipmentPropertyChange != null)
					OnEquipmentPropertyChange("Count", EquipmentRetrieveCount, prev);
			}
		};

		// Update equipment slot		
		EquipmentAssigned.OnEvent += delegate(EquipmentAssigned data)
		{
			PlayerBuilding vehicle = null;
			
			foreach(PlayerBuilding building in Buildings.Values)
			if(building != null && building.Id == data.Data.VehicleId)
			{
				vehicle = building;
				break;
			}
			
			if(vehicle != null)
			{
				bool changed = false;
				
				// Find previous entry
				PlayerBuilding.SlotEntry entry = null;
				
				if(vehicle.Equipment != null)
				{
					// Slots are matched by slot index, not by position in the array.
					entry = System.Array.Find<PlayerBuilding.SlotEntry>(vehicle.Equipment, (delegate(PlayerBuilding.SlotEntry e) 
					{ 
						return e.Slot == data.Data.Index;
					}));
				}
				
				// A null or empty key means the slot was cleared.
				if(String.IsNullOrEmpty(data.Data.Key))
				{
					// Remove
					if(entry != null)
					{
						// The vehicle gets a fresh array rather than an edit in place.
						List<PlayerBuilding.SlotEntry> list = vehicle.Equipment != null ? 
							new List<PlayerBuilding.SlotEntry>(vehicle.Equipment) : new List<PlayerBuilding.SlotEntry>();
						
						list.Remove(entry);
						vehicle.Equipment = list.ToArray();
						changed = true;
					}
				}
				else if(entry != null)
				{
					// Change
					changed = entry.Key != data.Data.Key;
					// Reassigning the same key still resets Boost to 0 but raises no event,
					// because changed stays false.
					entry.Key = data.Data.Key;
					entry.Boost = 0;
				}
				else
				{
					// Add
					List<PlayerBuilding.SlotEntry> list = vehicle.Equipment != null ? 
						new List<PlayerBuilding.SlotEntry>(vehicle.Equipment) : new List<PlayerBuilding.SlotEntry>();
					
					list.Add(new PlayerBuilding.SlotEntry{ Key = data.Data.Key, Slot = data.Data.Index });
					vehicle.Equipment = list.ToArray();
					changed = true;
				}
				
				// Finally notify
				if(changed && OnEquipmentAssigned != null)
					OnEquipmentAssigned(data.Data.VehicleId, data.Data.Index, data.Data.Key);
			}
		};

		// Update equipment boost time
		EquipmentBoosted.OnEvent += delegate(EquipmentBoosted data)
		{
			PlayerBuilding vehicle = null;

			foreach(PlayerBuilding building in Buildings.Values)
			if(building != null && building.Id == data.Data.VehicleId)
			{
				vehicle = building;
				break;
			}

			if(vehicle != null)
			{
				// Find previous entry
				PlayerBuilding.SlotEntry entry = null;

				if(vehicle.Equipment != null)
				{
					entry = System.Array.Find<PlayerBuilding.SlotEntry>(vehicle.Equipment, (delegate(PlayerBuilding.SlotEntry e) 
					{ 
						return e.Slot == data.Data.Index;
					}));
				}

				// Listeners hear only of an actual change to the expiry time.
				if(entry != null && entry.Boost != data.Data.Expires)
				{
					entry.Boost = data.Data.Expires;
				
					if(OnEquipmentBoosted != null)
						OnEquipmentBoosted(data.Data.VehicleId, data.Data.Index, entry.Boost);
				}
			}
		};		
	}
	#endregion
}
