/*
 * Initialize titles the view with the troop's localized intention, shows the hero object only when
 * a hero is present, and adds one row per unit type while summing their counts into the total;
 * null Units leaves the table empty and the total at 0.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using UnityEngine;

/// <summary>
/// Lists the units of one of the player's own troops.
/// </summary>
public class UITroopDetails : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel UnitCountLabel;
	public GameObject HeroObject;
	public UITable UnitTable;
	public GameObject UnitPrefab;

	public void Initialize(PlayerTroops troop)
	{
		TitleLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_title", GarnetecLocalization.GetFormattedValue("march." + troop.Intention));
		HeroObject.SetActive(troop.HeroPresent);

		UnitTable.ClearContent();
		int count = 0;
		if (troop.Units != null)
		{
			foreach (KeyValuePair<string, int> unit in troop.Units)
			{
				UnitTable.AddChildPrefab<UIRewardUnit>(UnitPrefab).Initialize(unit.Key, unit.Value);
				count += unit.Value;
			}
		}
		UnitCountLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_unitcount", NumberFormatter.Number(count));
		UnitTable.repositionNow = true;
	}
}
