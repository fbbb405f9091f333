/*
 * Shows suggested alliances: showing the content clears the table, shows the loading marker and
 * requests suggestions, and each non-null suggestion then adds an entry and hides the loading
 * marker.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

public class UIAllianceRecommended : MonoBehaviour
{

	public int CurrentResultCount = 0;
	public GameObject NoResultsObject;
	public GameObject LoadingObject;
	public GameObject EntryPrefab;

	public UITable ResultTable;



	void Start()
	{
		GameApi.Instance.OnSuggestedAlliance += OnSuggestedAlliance;
	}

	void OnDestroy()
	{
		GameApi.Instance.OnSuggestedAlliance -= OnSuggestedAlliance;			
	}



	private void OnShowContent()
	{
		ResultTable.ClearContent();
		LoadingObject.SetActive(true);
		GameApi.Instance.GetSuggestedAlliances();
	}



	private void OnSuggestedAlliance(SuggestedAlliances.SuggestedAlliance suggestion)
	{
		// Null suggestions are ignored, so the loading marker stays visible until a real
		// suggestion arrives.
		if (suggestion != null)
		{
			LoadingObject.SetActive (false);


			GameObject e = NGUITools.AddChild (ResultTable.gameObject, EntryPrefab);
			e.GetComponent<UIAllianceSearchEntry> ().Record = suggestion;
			ResultTable.repositionNow = true;
			CurrentResultCount++;

		}
	}
}
