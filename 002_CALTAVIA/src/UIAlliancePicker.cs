/*
 * Runs a text search for alliances and lists each result as a row built by the caller's
 * CreateEntry delegate. Results arrive one record per OnFindAllianceResult event, with a hasMore
 * flag on each. CurrentQuery ties incoming records to the latest search. The Listening flag keeps
 * the event handler registered at most once between OnViewShow and OnViewHide or destruction.
 * Picking a row calls AlliancePicked, and the OnAlliancePicked handler decides whether the view
 * closes.
 */
using static CALTAVIA.Network.Messages.AllianceSearchResults;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIAlliancePicker : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel statusLabel;
	public UIScrollView scrollView;
	public UITable table;
	public UIInput input;

	public AlliancePickedHandler OnAlliancePicked;
	public delegate bool AlliancePickedHandler(AllianceSearchRecord record);

	public string Title;

	public CreateEntryHandler CreateEntry;
	public delegate GameObject CreateEntryHandler(AllianceSearchRecord record);

	private string CurrentQuery;
	private bool Listening;

	void Start()
	{
		// Each table layout pass resets the scroll position, which is triggered by repositionNow
		// below.
		table.onReposition = scrollView.ResetPosition;
	}

	public void OnViewShow()
	{
		titleLabel.text = Title;

		if(!Listening)
		{
			GameApi.Instance.OnFindAllianceResult += GameApi_Instance_OnFindAllianceResult;
			Listening = true;
		}

		input.value = string.Empty;
		scrollView.ResetPosition();
		table.ClearContent();
		statusLabel.gameObject.SetActive(true);
		statusLabel.text = GarnetecLocalization.GetFormattedValue("ui.alliance_search_instructions");
	}

	public void OnViewHide()
	{
		StopListening();
	}

	void OnDestroy()
	{
		StopListening();
	}

	void StopListening()
	{
		if(Listening)
		{
			GameApi.Instance.OnFindAllianceResult -= GameApi_Instance_OnFindAllianceResult;
			Listening = false;
		}
	}

	/// <summary>
	/// Queries shorter than 3 characters only clear the list and show the instructions again.
	/// </summary>
	public void OnSearch(string query)
	{
		if(query.Length >= 3)
		{
			scrollView.ResetPosition();
			table.ClearContent();
			statusLabel.gameObject.SetActive(true);
			statusLabel.text = GarnetecLocalization.GetFormattedValue("ui.loading");
			CurrentQuery = query;

			GameApi.Instance.FindAlliances(query).watch().OnFinished += delegate(bool success)
			{
				if(!success)
				{
					statusLabel.gameObject.SetActive(true);
					statusLabel.text = GarnetecLocalization.GetFormattedValue("ui.no_entries");
					// Clearing CurrentQuery on failure makes any later records for that query be
					// ignored.
					CurrentQuery = null;
				}
			};
		}
		else
		{
			scrollView.ResetPosition();
			table.ClearContent();
			statusLabel.gameObject.SetActive(true);
			statusLabel.text = GarnetecLocalization.GetFormattedValue("ui.alliance_search_instructions");
		}
	}

	void GameApi_Instance_OnFindAllianceResult(string query, AllianceSearchRecord record, bool hasMore)
	{
		// Records whose query differs from CurrentQuery are dropped, so results from an earlier
		// search cannot mix into the list.
		if(query == CurrentQuery)
		{
			GameObject content = table.gameObject;

			if(record != null)
			{
				// CreateEntry is called without a null check, so it must be assigned before any
				// results arrive.
				GameObject go = CreateEntry(record);

				if(go != null && content != null)
				{
					Transform t = go.transform;
					// The new row is reparented under the table with its local transform reset and
					// the table's layer, so it lays out and renders like existing rows.
					t.parent = content.transform;
					t.localPosition = Vector3.zero;
					t.localRotation = Quaternion.identity;
					t.localScale = Vector3.one;
					go.layer = content.layer;
					table.repositionNow = true;
				}
			}

			if(!hasMore)
			{
				// The last record of a query closes it. The status label hides only if rows exist.
				CurrentQuery = null;

				if(content.transform.childCount > 0)
				{
					statusLabel.gameObject.SetActive(false);
				}
				else
				{
					statusLabel.gameObject.SetActive(true);
					statusLabel.text = GarnetecLocalization.GetFormattedValue("ui.no_entries");
				}
			}
		}
	}


	public void AlliancePicked(AllianceSearchRecord record)
	{
		// With no handler the view always hides. A handler that returns false keeps the picker
		// open.
		if(OnAlliancePicked == null || OnAlliancePicked(record))
		{
			GetComponent<UIView>().Hide();
		}
	}
}
