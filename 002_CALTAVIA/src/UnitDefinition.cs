/*
 * Asset holding one unit type's stats, costs and build time, with a localized name looked up under
 * "unit." + Key. GoodAgainst and WeakAgainst build a new list from a fixed category table on each
 * call, so callers may modify the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitDefinition: ScriptableObject {

	public string Key;
	public UnitTier Tier;
	public UnitCategory Category;
	public int Upkeep = 0;
	public int Attack = 0;
	public int Defense = 0;
	public int Health = 0;
	public int Speed = 0;
	public int Power = 0;
	public int Load = 0;
	public int Food = 0;
	public int Wood = 0;
	public int Metal = 0;
	public int Oil = 0;
	public int BuildingTimeSeconds = 0;
	public bool Trap = false;
	
	public string DisplayName {
		get {
			return GarnetecLocalization.GetFormattedValue("unit." + this.Key);
		}
	}

	/// <summary>
	/// For non-trap units, Melee beats Explosive and Siege, Range beats Melee and Siege, Explosive
	/// beats Range and Siege, and Siege beats Trap. A trap is good against its own Category, and
	/// any other category gets an empty list.
	/// </summary>
	public List<UnitCategory> GoodAgainst() {
		List<UnitCategory> result;
		if (!Trap) {
			switch (this.Category) {
				case UnitCategory.Melee:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Explosive);
					result.Add(UnitCategory.Siege);
					return result;
				case UnitCategory.Range:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Melee);
					result.Add(UnitCategory.Siege);
					return result;
				case UnitCategory.Explosive:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Range);
					result.Add(UnitCategory.Siege);
					return result;
				case UnitCategory.Siege:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Trap);
					return result;

				default:
					return new List<UnitCategory>();
			}
		} else {
			result = new List<UnitCategory>();
			result.Add(this.Category);
			return result;
		}
	}

	/// <summary>
	/// Mirrors GoodAgainst for non-traps: Melee, Range and Explosive are each weak to the category
	/// that beats them plus Trap, and Siege is weak to Melee, Explosive and Range. Every trap is
	/// weak only to Siege.
	/// </summary>
	public List<UnitCategory> WeakAgainst() {
		List<UnitCategory> result;
		if (!Trap) {
			switch (this.Category) {
				case UnitCategory.Melee:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Range);
					result.Add(UnitCategory.Trap);
					return result;
				case UnitCategory.Range:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Explosive);
					result.Add(UnitCategory.Trap);
					return result;
				case UnitCategory.Explosive:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Melee);
					result.Add(UnitCategory.Trap);
					return result;
				case UnitCategory.Siege:
					result = new List<UnitCategory>();
					result.Add(UnitCategory.Melee);
					result.Add(UnitCategory.Explosive);
					result.Add(UnitCategory.Range);
					return result;

				default:
					return new List<UnitCategory>();
			}
		} else {
			result = new List<UnitCategory>();
			result.Add(UnitCategory.Siege);
			return result;
		}
	}
}
