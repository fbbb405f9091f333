/*
 * Builds a two-column table from GameApi.MinimumWorldAge, reading the requirement rows in reverse
 * order, and shows the view. The row handed to the table for highlighting is the last displayed
 * row whose first column is at or below the current hq level. Its index is passed one higher, so a
 * result of -1 becomes 0.
 */
using UnityEngine;

public class UIWorldAgeInfo : MonoBehaviour
{
		public UIView View;
		public UILevelsTable Table;

		public UIWorldAgeInfo()
		{
		}

		public void Show()
		{
				var lReqs = GameApi.Instance.MinimumWorldAge;

				int currenLevel = GameApi.Instance.GetBuildingByKey("hq").Level;
	
				
				string[,] lData = new string[lReqs.GetLength(0), 2];
				int currentScan = 0;
				int currentHqLevelFound = -1;
				// Walks the source rows from last to first, so the last requirement row is
				// displayed first.
				for (int i = lReqs.GetLength(0) - 1; i >= 0; i--)
				{
						lData[currentScan, 0] = GarnetecLocalization.GetFormattedValue("ui.worlds_info.key",  lReqs[i, 0]);
						lData[currentScan, 1] = GarnetecLocalization.GetFormattedValue("ui.worlds_info.value", lReqs[i, 1]);

						// Later matches overwrite earlier ones, so the stored index is the last
						// matching row in display order.
						if (currenLevel >= lReqs[i, 0])
								currentHqLevelFound = currentScan;

						currentScan++;
				}
				Table.SetData(new string[] {GarnetecLocalization.GetFormattedValue("ui.worlds_info.head1"),
								GarnetecLocalization.GetFormattedValue("ui.worlds_info.head2")}, lData, currentHqLevelFound + 1);
				View.Show();
		}
}
