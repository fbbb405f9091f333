/*
 * Runs alliance name searches and lists results as they stream in: SubmitQuery resets the table
 * and counter and stores the query, and each result callback adds an entry until hasMore is false.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using DisableLogging;

public class UIAllianceSearch : MonoBehaviour
{
	public UIInput QueryInput;
	public int CurrentResultCount = 0;
	public GameObject NoResultsObject;
	public GameObject LoadingObject;
	public GameObject EntryPrefab;

	public UITable ResultTable;

	private string CurrentQueryString;

	void Start()
	{
		GameApi.Instance.OnFindAllianceResult += HandleOnFindAllianceResult;
	}

	void OnDestroy()
	{
		GameApi.Instance.OnFindAllianceResult -= HandleOnFindAllianceResult;
	}

	private void HandleOnFindAllianceResult(string query, AllianceSearchResults.AllianceSearchRecord record, bool hasMore)
	{
		// The query String is also checked in the API,
		// but we can actually get outdated responses that whould
		// end up adding more results to the old query.
		if (query == CurrentQueryString)
		{
			if (record != null)
			{
				GameObject e = NGUITools.AddChild (ResultTable.gameObject, EntryPrefab);
				e.GetComponent<UIAllianceSearchEntry> ().Record = record;
				ResultTable.repositionNow = true;
				CurrentResultCount++;
			}

			// The last callback may carry no record; it ends loading and shows the no-results
			// marker when nothing was added for this query.
			if (!hasMore)
			{
				Logger.Log ("AllianceSearchResults end.");
				LoadingObject.SetActive (false);
				if (CurrentResultCount == 0)
				{
					NoResultsObject.SetActive (true);
				}
			}
		}
	}

	public void SubmitQuery()
	{
		ResultTable.ClearContent ();
		NoResultsObject.SetActive (false);
		LoadingObject.SetActive (true);
		CurrentResultCount = 0;
		// Stored before the request so callbacks for this query pass the match check in the result
		// handler.
		CurrentQueryString = QueryInput.value;
		GameApi.Instance.FindAlliances (CurrentQueryString);
	}
}
