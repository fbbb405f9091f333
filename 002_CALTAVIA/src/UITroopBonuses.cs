/*
 * Refresh rebuilds the table as summed bonus rows for one unit: traps get a single
 * construction-speed row, other units a training-speed row and a health row. CreateRow adds up the
 * current values of its modifiers, titles the row with the first modifier's name and formats the
 * sum as that first modifier.
 */
using System;
using UnityEngine;

/// <summary>
/// The training speed and health bonuses that apply to one unit, one row each.
/// </summary>
public class UITroopBonuses : MonoBehaviour
{
    public GameObject EntryPrefab;
    public UITable EntryTable;

    public void Refresh(UnitDefinition unit)
    {
        EntryTable.ClearContent();

        if (unit.Trap)
        {
            CreateRow(ModifierType.trapConstructionSpeedBonus);
        }
        else
        {
            CreateRow(ModifierType.recruitmentSpeedBonus, ModifierType.unitTrainingSpeedBonus);
            // The category bonus is named after the category, e.g. meleeHealthBonus.
            CreateRow(ModifierType.unitHealthBonus, (ModifierType)Enum.Parse(typeof(ModifierType), unit.Category.ToString().ToLower() + "HealthBonus"));
        }

        EntryTable.Reposition();
    }

    private void CreateRow(ModifierType key, params ModifierType[] moreKeys)
    {
        double value = GameApi.Instance.Modifiers.GetModifier(key);
        foreach (var modifierType in moreKeys)
        {
            value += GameApi.Instance.Modifiers.GetModifier(modifierType);
        }

        // The row prefab must hold the name label as its first child and the value label as its
        // second, or the lookups below miss.
        Transform row = EntryTable.AddChildPrefab<Transform>(EntryPrefab);
        row.GetChild(0).GetComponent<UILabel>().text = GarnetecLocalization.GetFormattedValue("modifier." + key);
        row.GetChild(1).GetComponent<UILabel>().text = NumberFormatter.GetStringForModifierValue(key, value);
    }
}
