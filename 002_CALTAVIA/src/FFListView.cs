using System.Collections.Generic;
using UnityEngine;

public interface FFListViewDataSource
{
	int RecordCount { get; }
	int CellHeight { get; }
	GameObject CellPrefab { get; }
	void UpdateCell(GameObject go, int recordIndex);
}

/// <summary>
/// Vertical list on a UIScrollView that keeps only as many cells as the viewport shows and fills
/// them again from DataSource as the view scrolls. Cells past the last record get their index too,
/// so the data source decides how to show them.
/// </summary>
[RequireComponent(typeof(UIPanel), typeof(UIScrollView))]
public class FFListView : MonoBehaviour
{
	public FFListViewDataSource DataSource;

	private UIScrollView ScrollView;
	private UIPanel Panel;
	private UIWidget Spacer;
	private List<GameObject> Cells = new List<GameObject>();
	private GameObject UsedPrefab;
	private float StartY;
	private float ViewPortHeight;
	private int FirstIndex = -1;

	void Awake()
	{
		ScrollView = GetComponent<UIScrollView>();
		Panel = GetComponent<UIPanel>();
		StartY = transform.localPosition.y;
		// The spacer spans all records, so the scroll view's bounds cover the whole list.
		Spacer = NGUITools.AddChild<UIWidget>(gameObject);
		Spacer.pivot = UIWidget.Pivot.Top;
		UpdateViewPortHeight();
	}

	/// <summary>
	/// Reads the height of the clip region again, e.g. once a tab holding the list is shown.
	/// </summary>
	public void UpdateViewPortHeight()
	{
		if(Panel == null)
			return;

		ViewPortHeight = Panel.baseClipRegion.w > 0 ? Panel.baseClipRegion.w : Screen.height;
	}

	/// <summary>
	/// Lays the list out for the data source's current records; without keepPosition the view
	/// scrolls back to the top.
	/// </summary>
	public void RecordsUpdated(bool keepPosition = false)
	{
		if(DataSource == null || ScrollView == null)
			return;

		if(UsedPrefab != DataSource.CellPrefab)
		{
			foreach(GameObject cell in Cells)
			{
				NGUITools.Destroy(cell);
			}
			Cells.Clear();
			UsedPrefab = DataSource.CellPrefab;
		}

		int cellHeight = Mathf.Max(1, DataSource.CellHeight);
		int needed = Mathf.CeilToInt(ViewPortHeight / cellHeight) + 1;
		while(UsedPrefab != null && Cells.Count < needed)
		{
			Cells.Add(NGUITools.AddChild(gameObject, UsedPrefab));
		}

		Spacer.height = DataSource.RecordCount * cellHeight;
		ScrollView.InvalidateBounds();
		if(!keepPosition)
		{
			ScrollView.ResetPosition();
		}
		ScrollView.UpdateScrollbars(true);

		FirstIndex = -1;
		UpdateCells();
	}

	void Update()
	{
		if(DataSource != null && Cells.Count > 0)
		{
			UpdateCells();
		}
	}

	private void UpdateCells()
	{
		int cellHeight = Mathf.Max(1, DataSource.CellHeight);
		int first = Mathf.Max(0, Mathf.FloorToInt((transform.localPosition.y - StartY) / cellHeight));
		if(first == FirstIndex)
			return;

		FirstIndex = first;
		for(int i = 0; i < Cells.Count; i++)
		{
			Cells[i].transform.localPosition = new Vector3(0f, -(first + i) * cellHeight, 0f);
			DataSource.UpdateCell(Cells[i], first + i);
		}
	}
}
