/*
 * Fills Table with one reward item per resource of a report. Gains are shown as positive amounts;
 * only when there are no gains are losses shown, negated. The table is cleared first, so a repeat
 * call replaces the rows.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using System.Collections.Generic;

public class UIReportPartResources : MonoBehaviour 
{
	public GameObject RewardPrefab;
	public UITable Table;

	public void SetReport(PlayerReport report)
	{
		Table.ClearContent();

		if (report.ResourcesGained != null)
		{
			foreach (KeyValuePair<ResourceType, int> resource in report.ResourcesGained)
			{
				var item = Table.AddChildPrefab<UIRewardItem>(RewardPrefab);
				item.Initialize(resource.Key.ToString(), resource.Value);
			}
		}
		else if (report.ResourcesLost != null)
		{
			foreach (KeyValuePair<ResourceType, int> resource in report.ResourcesLost)
			{
				var item = Table.AddChildPrefab<UIRewardItem>(RewardPrefab);
				item.Initialize(resource.Key.ToString(), -resource.Value);
			}
		}
	}
}
