/*
 * Builds a collapsible stats panel whose rows come from live GameApi data when it opens and are
 * removed when it closes. Open uses ContentType to pick one Create* builder, and each builder adds
 * rows into EntryTable through the CreateRow overloads. Open then grows the widget by one
 * RewardEntryHeight per row, and Close shrinks it back and clears the table. Both then have the
 * parent UITable reposition and the grandparent UIPanel redraw, so sibling panels shift to fit.
 * Start must run first, because it captures Widget and the collapsed DefaultHeight that both paths
 * rely on.
 */
using System;
using UnityEngine;

public class UIExpandableContent : MonoBehaviour
{
	public ExpandableContentType ContentType;
	public GameObject EntryPrefab;
	public UITable EntryTable;
	/// <summary>
	/// Height added for each child of EntryTable on open. Spacer rows count the same as data rows.
	/// </summary>
	public int RewardEntryHeight;
	public UILabel Title;
	public UISprite IconCollapse;
	public UITweenGroup ToggleTween;
	/// <summary>
	/// Collapsed height, read from the widget in Start and restored by Close.
	/// </summary>
	private int DefaultHeight;
	private bool Opened;
	private UIWidget Widget;

	private void Start()
	{
		Opened = false;
		Widget = gameObject.GetComponent<UIWidget>();
		DefaultHeight = Widget.height;
	}

	public void Toggle()
	{
		if (!Opened)
		{
			Open();
		}
		else
		{
			Close();
		}
	}

	public void Open()
	{
		// This guard makes a second Open do nothing, so rows are never built twice.
		if (!Opened)
		{
			ToggleTween.Play();

			// At most one builder runs. A ContentType not listed here adds no rows, and the panel
			// opens at its default height.
			if (ContentType == ExpandableContentType.Units)
			{
				CreateUnits();
			}
			else if (ContentType == ExpandableContentType.UnitsBonus)
			{
				CreateUnitsBonus();
			}
			else if (ContentType == ExpandableContentType.DefenseBonus)
			{
				CreateDefenseBonus();
			}
			else if (ContentType == ExpandableContentType.UnitsDetail)
			{
				CreateUnitsDetail();
			}
			else if (ContentType == ExpandableContentType.DefenseDetail)
			{
				CreateDefenseDetail();
			}
			else if (ContentType == ExpandableContentType.Vehicles)
			{
				CreateVehicles();
			}

			// The children are counted right after building, so the height follows the rows just
			// added. Example: DefaultHeight 60 with 12 rows at RewardEntryHeight 24 gives 60 + 288
			// = 348.
			int num = EntryTable.transform.childCount;
			int value = DefaultHeight + num * RewardEntryHeight;
			Widget.SetDimensions(Widget.width, value);
			EntryTable.gameObject.SetActive(true);
			Opened = true;
			// Needs a UITable on the parent and a UIPanel on the grandparent. If either lookup
			// returns null, this access throws.
			transform.parent.GetComponent<UITable>().repositionNow = true;
			transform.parent.parent.GetComponent<UIPanel>().SetDirty();
		}
	}

	public void Close()
	{
		if (Opened)
		{
			ToggleTween.PlayReverse();
			Widget.SetDimensions(Widget.width, DefaultHeight);
			// Rows are cleared on close, so the next Open rebuilds them from current data instead
			// of adding to the old ones.
			EntryTable.ClearContent();
			EntryTable.gameObject.SetActive(false);
			Opened = false;
			transform.parent.GetComponent<UITable>().repositionNow = true;
			transform.parent.parent.GetComponent<UIPanel>().SetDirty();
		}
	}

	public void CreateRow(string key, string value)
	{
		// EntryPrefab must have the key label as its first child and the value label as its
		// second.
		Transform val = EntryTable.AddChildPrefab<UISprite>(EntryPrefab).transform;
		val.GetChild(0).GetComponent<UILabel>().text = key;
		val.GetChild(1).GetComponent<UILabel>().text = value;

		// A row with both texts empty acts as a spacer and is drawn at 0.2 alpha as a faint
		// divider.
		if ((key == string.Empty) && (value == string.Empty))
		{
			val.GetComponent<UIWidget>().alpha = 0.2f;
		}
	}

	public void CreateRow(string key, int value)
	{
		CreateRow(key, NumberFormatter.Number(value));
	}

	/// <summary>
	/// With isUnit false, the text becomes a key-only row, so CreateRow(string.Empty) ends up as a
	/// spacer. With isUnit true, the text is a unit id: its label comes from the "unit."
	/// localisation key, and a unit with a count of zero gets no row at all.
	/// </summary>
	public void CreateRow(string value, bool isUnit = false)
	{
		if (!isUnit)
		{
			CreateRow(value, string.Empty);
		}
		else
		{
			int unitCount = GameApi.Instance.GetUnitCount(value);

			if (unitCount > 0)
			{
				CreateRow(GarnetecLocalization.GetFormattedValue("unit." + value), GameApi.Instance.GetUnitCount(value));
			}
		}
	}

	/// <summary>
	/// Adds the modifier for key to those for every extra key, then labels and formats the total by
	/// the first key alone. Example: recruitmentSpeedBonus 10 plus unitTrainingSpeedBonus 5 gives
	/// one row showing 15 under the recruitmentSpeedBonus label.
	/// </summary>
	public void CreateRow(ModifierType key, params ModifierType[] moreKeys)
	{
		double value = GameApi.Instance.Modifiers.GetModifier(key);
		foreach (var modifierType in moreKeys)
		{
			value += GameApi.Instance.Modifiers.GetModifier(modifierType);
		}
		
		CreateRow(GarnetecLocalization.GetFormattedValue("modifier." + key), NumberFormatter.GetStringForModifierValue(key, value));
	}

	public void CreateUnits()
	{
		// The four flags of GetUnitCountTotal choose which groups are counted. CreateUnitsDetail
		// reuses the in-base combination, and CreateDefenseDetail reuses the defense-total
		// combination, as their empty checks.
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_troops_total"), GameApi.Instance.GetUnitCountTotal(false, true, true, true));
		CreateRow(string.Empty);
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_troops_in_base"), GameApi.Instance.GetUnitCountTotal(false, true, false, false));
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_troops_operating"), GameApi.Instance.GetUnitCountTotal(false, false, true, false));
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_troops_in_hospital"), GameApi.Instance.GetUnitCountTotal(false, false, false, true));
		CreateRow(string.Empty);
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_melee_units"), GameApi.Instance.GetUnitCountByCategory(UnitCategory.Melee));
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_range_units"), GameApi.Instance.GetUnitCountByCategory(UnitCategory.Range));
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_explosive_units"), GameApi.Instance.GetUnitCountByCategory(UnitCategory.Explosive));
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_siege_units"), GameApi.Instance.GetUnitCountByCategory(UnitCategory.Siege));
		CreateRow(string.Empty);
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_defense_total"), GameApi.Instance.GetUnitCountTotal(true, true, false, false));
	}

	public void CreateUnitsBonus()
	{
		// This one row reports two modifiers as a single total.
		CreateRow(ModifierType.recruitmentSpeedBonus, ModifierType.unitTrainingSpeedBonus);
		CreateRow(ModifierType.unitAttackBonus);
		CreateRow(ModifierType.unitDefenseBonus);
		CreateRow(ModifierType.unitHealthBonus);
		CreateRow(ModifierType.movementSpeedBonus);
		CreateRow(ModifierType.resourceCapacityBonus);
		CreateRow(ModifierType.resourceRateBonus);
		CreateRow(string.Empty);
		// Group headers are key-only rows.
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_bonus_melee"));
		CreateRow(ModifierType.meleeAttackBonus);
		CreateRow(ModifierType.meleeDefenseBonus);
		CreateRow(string.Empty);
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_bonus_range"));
		CreateRow(ModifierType.rangeAttackBonus);
		CreateRow(ModifierType.rangeDefenseBonus);
		CreateRow(string.Empty);
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_bonus_explosive"));
		CreateRow(ModifierType.explosiveAttackBonus);
		CreateRow(ModifierType.explosiveDefenseBonus);
		CreateRow(string.Empty);
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_bonus_siege"));
		CreateRow(ModifierType.siegeAttackBonus);
		CreateRow(ModifierType.siegeDefenseBonus);
	}

	public void CreateDefenseBonus()
	{
		CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_bonus_traps"));
		CreateRow(ModifierType.trapConstructionSpeedBonus);
		CreateRow(ModifierType.trapAttackBonus);
		CreateRow(ModifierType.trapDefenseBonus);
	}

	public void CreateUnitsDetail()
	{
		// If nothing is counted under the in-base flags, a single no-units row takes the place of
		// every section.
		if (GameApi.Instance.GetUnitCountTotal(false, true, false, false) > 0)
		{
			// A category appears only when it has units. Within it, CreateRow skips any of the
			// four tiers with a count of zero, and a spacer follows every category except siege.
			if (GameApi.Instance.GetUnitCountByCategory(UnitCategory.Melee) > 0)
			{
				CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_detail_melee"));
				CreateRow("melee_1", true);
				CreateRow("melee_2", true);
				CreateRow("melee_3", true);
				CreateRow("melee_4", true);

				CreateRow(string.Empty);
			}

			if (GameApi.Instance.GetUnitCountByCategory(UnitCategory.Range) > 0)
			{
				CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_detail_range"));
				CreateRow("range_1", true);
				CreateRow("range_2", true);
				CreateRow("range_3", true);
				CreateRow("range_4", true);

				CreateRow(string.Empty);
			}

			if (GameApi.Instance.GetUnitCountByCategory(UnitCategory.Explosive) > 0)
			{
				CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_detail_explosive"));
				CreateRow("explosive_1", true);
				CreateRow("explosive_2", true);
				CreateRow("explosive_3", true);
				CreateRow("explosive_4", true);

				CreateRow(string.Empty);
			}

			if (GameApi.Instance.GetUnitCountByCategory(UnitCategory.Siege) > 0)
			{
				CreateRow(GarnetecLocalization.GetFormattedValue("ui.hq_detail_siege"));
				CreateRow("siege_1", true);
				CreateRow("siege_2", true);
				CreateRow("siege_3", true);
				CreateRow("siege_4", true);
			}
		}
		else
		{
			CreateRow(GarnetecLocalization.GetFormattedValue("ui.stats_no_units"));
		}
	}

	public void CreateDefenseDetail()
	{
		// Uses the same flag combination as the defense-total row in CreateUnits. Each of the 13
		// listed ids gets a row only if its count is above zero.
		if (GameApi.Instance.GetUnitCountTotal(true, true, false, false) > 0)
		{
			CreateRow("anti_void_1", true);
			CreateRow("anti_melee_1", true);
			CreateRow("anti_melee_2", true);
			CreateRow("anti_melee_3", true);
			CreateRow("anti_melee_4", true);
			CreateRow("anti_range_1", true);
			CreateRow("anti_range_2", true);
			CreateRow("anti_range_3", true);
			CreateRow("anti_range_4", true);
			CreateRow("anti_explosive_1", true);
			CreateRow("anti_explosive_2", true);
			CreateRow("anti_explosive_3", true);
			CreateRow("anti_explosive_4", true);
		}
		else
		{
			CreateRow(GarnetecLocalization.GetFormattedValue("ui.stats_no_traps"));
		}
	}

	public void CreateVehicles()
	{
		// Adds one row per non-null vehicle, labelled with its display name and level and valued
		// by its effective troop capacity. With no vehicles, the panel opens at DefaultHeight.
		foreach (BuildingInstance building in GameApi.Instance.GetAllVehicles())
		{
			if (building != null)
			{
				CreateRow(GarnetecLocalization.GetFormattedValue("ui.building_level", building.Definition.DisplayName, building.Level), GameApi.Instance.GetEffectiveTroopsUnitCapacity(Convert.ToInt32(building.Id), new string[0], false));
			}
		}
	}
}
