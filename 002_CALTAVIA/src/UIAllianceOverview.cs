/*
 * Keeps the alliance overview on the player's own alliance: on start and on every alliance status
 * change it reinitializes the sibling detail component with the alliance's id and name, or hides
 * the view when the player has none.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using CALTAVIA.Network.Messages;
using DisableLogging;

public class UIAllianceOverview : MonoBehaviour {

	public UIView StoreView;
	public UIView PreselectStoreView;
	public UIView JoinAllianceView;

	void Start()
	{
		GameApi.Instance.OnAllianceStatusChange += HandleOnAllianceStatusChange;
		UpdateView ();
	}

	void HandleOnAllianceStatusChange (AllianceStatus status)
	{
		Logger.Log ("Received new alliance status");
		UpdateView ();
	}

	public void ShowStore()
	{
		// Leaders and co-leaders get the preselect store view, everyone else the plain store; an
		// alliance must exist here.
		if (GameApi.Instance.Alliance.Role == AllianceRoleType.LEADER || GameApi.Instance.Alliance.Role == AllianceRoleType.CO_LEADER)
		{
			PreselectStoreView.Show ();
		}
		else
		{
			StoreView.Show ();
		}
	}

	public void ShowJoinView()
	{
		GetComponent<UIView>().PreventCloseOther();
		UIView.CloseAllSecondaryViews();
		JoinAllianceView.Show();
	}

	void UpdateView()
	{
		var alliance = GameApi.Instance.Alliance;
		if (alliance != null)
		{
			GetComponent<UIAllianceDetail>().InitializeDetails (alliance.Id, alliance.Name);
		}
		else
		{
			Logger.Log("GameApi.Instance.Alliance = null, force closing alliance view.");
			GetComponent<UIView>().Hide();
		}
	}

	void OnDestroy()
	{
		GameApi.Instance.OnAllianceStatusChange -= HandleOnAllianceStatusChange;
	}
}
