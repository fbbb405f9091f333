/*
 * Showing the view clears the table and asks the server for invitations and, for a leader,
 * blackmail relations; rows are added as the answers arrive through the subscribed events. Rows
 * are found by name: invitation rows as "1_" plus the id, offer rows by a "0_" prefix.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using InvitationData = CALTAVIA.Network.Objects.InvitationData;

/// <summary>
/// Inbox of alliance invitations and, for a leader, the open blackmail offers to the alliance; one
/// UIInvitationEntry per row.
/// </summary>
public class UIInvitationList : MonoBehaviour
{
	public UITable Table;
	public GameObject EntryPrefab;

	void Awake()
	{
		GameApi.Instance.OnInvitationData += HandleOnInvitationData;
		GameApi.Instance.OnInvitationRemoved += HandleOnInvitationRemoved;
		GameApi.Instance.OnBlackmailingRequestsUpdated += HandleOnBlackmailingRequestsUpdated;
		BlackmailingRelations.OnEvent += HandleOnBlackmailingRelations;
	}

	void OnDestroy()
	{
		GameApi.Instance.OnInvitationData -= HandleOnInvitationData;
		GameApi.Instance.OnInvitationRemoved -= HandleOnInvitationRemoved;
		GameApi.Instance.OnBlackmailingRequestsUpdated -= HandleOnBlackmailingRequestsUpdated;
		BlackmailingRelations.OnEvent -= HandleOnBlackmailingRelations;
	}

	void OnViewShow()
	{
		Table.ClearContent();
		GameApi.Instance.GetInvitations();
		// The count is unused by the handler, so 0 only triggers the leader check and request.
		HandleOnBlackmailingRequestsUpdated(0);
	}

	void HandleOnBlackmailingRequestsUpdated(int count)
	{
		AllianceStatus alliance = GameApi.Instance.Alliance;
		if (alliance != null && alliance.Role == AllianceRoleType.LEADER)
		{
			GameApi.Instance.BlackmailingGetRelations(alliance.Id, true, false);
		}
	}

	void HandleOnInvitationData(InvitationData data)
	{
		Table.AddChildPrefab<UIInvitationEntry>(EntryPrefab).Initialize(data);
		Table.repositionNow = true;
		// Unread invitations are acknowledged as soon as they are listed.
		if (data.Read == 0)
		{
			GameApi.Instance.AcknowledgeInvitations(new string[] { data.Id });
		}
	}

	void HandleOnInvitationRemoved(string id)
	{
		Remove("1_" + id);
	}

	/// <summary>
	/// Offers are listed afresh from each answer; only incoming ones not yet accepted are open.
	/// </summary>
	void HandleOnBlackmailingRelations(BlackmailingRelations data)
	{
		foreach (UIInvitationEntry entry in Table.GetComponentsInChildren<UIInvitationEntry>())
		{
			// Old offer rows are dropped first, so each answer replaces the whole list instead of
			// adding duplicates.
			if (entry.name.StartsWith("0_"))
				Remove(entry.name);
		}
		foreach (BlackmailingRelation relation in data.Data)
		{
			if (relation.Kind == "in" && !relation.Accepted)
				Table.AddChildPrefab<UIInvitationEntry>(EntryPrefab).Initialize(relation);
		}
		Table.repositionNow = true;
	}

	void Remove(string rowName)
	{
		Transform row = Table.transform.Find(rowName);
		if (row != null)
		{
			// Clearing the name stops a second lookup by the same name from finding this row
			// before the object is gone.
			row.name = string.Empty;
			NGUITools.Destroy(row.gameObject);
		}
		Table.repositionNow = true;
	}
}
