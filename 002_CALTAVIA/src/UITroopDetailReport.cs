/*
 * Fills the report from the loosely typed Data dictionary of incoming troop details: a missing or
 * null Name shows the unknown-player text, and each unit in Units adds one row and its count to
 * the total shown.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Shows what the intelligence agency found out about a troop heading to the player.
/// </summary>
public class UITroopDetailReport : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel UnitCountLabel;
	public UITable UnitTable;
	public GameObject UnitPrefab;

	public void Initialize(IncomingTroopsDetails details)
	{
		// A null Data counts as empty, so the report then shows the unknown player and a total of
		// 0.
		Dictionary<string, object> data = details.Data ?? new Dictionary<string, object>();
		object value;

		TitleLabel.text = data.TryGetValue("Name", out value) && value != null ? value.ToString() : GarnetecLocalization.GetFormattedValue("ui.unknown_player");

		UnitTable.ClearContent();
		int count = 0;
		if (data.TryGetValue("Units", out value) && value != null)
		{
			// JToken.FromObject accepts the entry whatever its runtime type, so it can be read
			// back as name-to-count pairs.
			foreach (KeyValuePair<string, int> unit in JToken.FromObject(value).ToObject<Dictionary<string, int>>())
			{
				UnitTable.AddChildPrefab<UIRewardUnit>(UnitPrefab).Initialize(unit.Key, unit.Value);
				count += unit.Value;
			}
		}
		UnitCountLabel.text = GarnetecLocalization.GetFormattedValue("ui.march_detail_unitcount", NumberFormatter.Number(count));
		UnitTable.repositionNow = true;
	}
}
