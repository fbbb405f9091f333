/*
 * Builds a scrolling NGUI table from a header array and a 2D string grid, with one row
 * highlighted. SetData stores the inputs and either builds the table at once or, when the object
 * is inactive, sets Dirty so that OnEnable builds it later. SetData2 does the build by clearing
 * the header cells and rows and re-creating them from the prefabs. All columns share one width:
 * the header widget's width divided by the header count.
 */
using UnityEngine;

public class UILevelsTable : MonoBehaviour
{
	public GameObject HeaderCellPrefab;
	public GameObject TableCellPrefab;
	public GameObject TableRowPrefab;

	public GameObject Background;

	public UIWidget Header;
	public UITableAdvanced Body;
	public UIScrollView ScrollView;

	/// <summary>
	/// Set when data arrives while the object is inactive; it is cleared only once SetData2 gets
	/// past its null check.
	/// </summary>
	private bool Dirty;
	private string[] Headers;

	private string[,] Data;

	/// <summary>
	/// One-based number of the row to tint green; 0 or below matches no row.
	/// </summary>
	private int HighlightRow;

	void OnEnable()
	{
		if (Dirty)
			SetData2();
	}

	public void Show(bool modal)
	{
		Background.SetActive(modal);
		GetComponent<UIView>().Show(false);
	}

	/// <summary>
	/// Returns this so further calls can be chained after setting the data.
	/// </summary>
	public UILevelsTable SetData(string[] headers, string[,] data, int highlightRow)
	{
		this.Headers = headers;
		this.Data = data;
		this.HighlightRow = highlightRow;

		if (gameObject.activeInHierarchy)
			SetData2();
		else
			Dirty = true;

		return this;
	}

	private void SetData2()
	{
		if (Headers == null || Data == null)
		{
			DisableLogging.Logger.LogWarning("no data have been set");
			return;
		}

		Dirty = false;

		var headerContainer = Header.GetComponentInChildren<UIGrid>(true);
		// Integer division: a 600-wide header with 3 headers gives 200 per column. An empty header
		// array throws here.
		var headerWidth = Header.width / Headers.Length;
		var bodyWidth = (int) ScrollView.GetComponent<UIPanel>().width;

		headerContainer.ClearContent();
		foreach (var header in Headers)
		{
			var cell = NGUITools.AddChild(headerContainer.gameObject, HeaderCellPrefab);
			var label = cell.GetComponent<UILabel>();
			label.text = header;
			label.width = headerWidth;
		}

		headerContainer.cellWidth = headerWidth;
		headerContainer.Reposition();

		// Destroyed immediately rather than at the end of the frame, so the old rows are gone
		// before Body.Reposition lays out the new ones.
		foreach (var child in Body.GetChildList())
		{
			NGUITools.DestroyImmediate(child.gameObject);
		}

		for (var row = 0; row < Data.GetLength(0); row++)
		{
			var AddedRow = NGUITools.AddChild(Body.gameObject, TableRowPrefab);
			var sprite = AddedRow.GetComponent<UISprite>();
			sprite.width = bodyWidth;

			var cells = AddedRow.GetComponentInChildren<UIGrid>();
			cells.ClearContent();

			// The first label found in the row gets the one-based row number; the cell labels are
			// added only after this lookup.
			var firstRowLabel = AddedRow.GetComponentInChildren<UILabel>();
			if (firstRowLabel != null) {
				firstRowLabel.text = (row + 1).ToString();
			}

			// The column count comes from the data, not from the headers, but each cell still
			// takes the header width.
			for (var cell = 0; cell <  Data.GetLength(1); cell++)
			{
				var label = NGUITools.AddChild(cells.gameObject, TableCellPrefab)
					.GetComponent<UILabel>()
					;
				label.text = Data[row, cell];
				// With HighlightRow 2, as the demos pass, row index 1 (the second row) is drawn
				// green.
				if (row == HighlightRow - 1)
				{
					label.color = Color.green;
				}
				
				label.width = headerWidth;
			}

			cells.cellWidth = headerWidth;
			cells.Reposition();
		}
		Body.Reposition();
	}

	/// <summary>
	/// Inspector context-menu samples with one, two and three columns, eight rows each.
	/// </summary>
	[ContextMenu("Demo1")]
	public void Demo1()
	{
		SetData(new[] {"property a"},
			new[,] { {"+ 1%"}, {"+ 2%"}, {"+ 3%"}, {"+ 4%"}, {"+ 5%"}, {"+ 6%"}, {"+ 7%"}, {"+ 8%"} }, 2);
	}

	[ContextMenu("Demo2")]
	public void Demo2()
	{
		SetData(new[] { "property a" , "property b" },
			new[,] {
				{"+ 1%", "foo"},
				{"+ 2%", "bar"},
				{"+ 3%", "moo"},
				{"+ 4%", "mof"},
				{"+ 5%", "rab"},
				{"+ 6%", "arb"},
				{"+ 7%", "orb"},
				{"+ 8%", "for"}
			}, 2);
	}

	[ContextMenu("Demo3")]
	public void Demo3()
	{
		SetData(new[] { "property a", "property b", "property c" },
			new[,]
			{
				{"+ 1%", "foo", "a"},
				{"+ 2%", "bar", "b"},
				{"+ 3%", "moo", "c"},
				{"+ 4%", "mof", "d"},
				{"+ 5%", "rab", "e"},
				{"+ 6%", "arb", "f"},
				{"+ 7%", "orb", "g"},
				{"+ 8%", "for", "h"}
			}, 2);
	}

}
