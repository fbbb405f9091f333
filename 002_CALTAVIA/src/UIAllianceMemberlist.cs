/*
 * Builds a member table with one entry per member and one sub-header per distinct role, leaving
 * the table's custom sort to order them by role and then power.
 */
using UnityEngine;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;

public class UIAllianceMemberlist : MonoBehaviour
{
	public UITable MemberTable;
	public GameObject MemberEntryPrefab;
	public List<AllianceRoleType> Roles;
	public GameObject SubHeaderPrefab;
	public bool Internal = false;

	void Awake()
	{
		// Every table child needs a UISortableByRole component, since the comparator reads it from
		// both sides; repositioning also resets the scroll view when one exists.
		MemberTable.onCustomSort = SortByRoleAndRespect;	
		UIScrollView scrollView = GetComponentInChildren<UIScrollView>(true);
		if(scrollView != null)
		{
			MemberTable.onReposition = scrollView.ResetPosition;
		}
	}

	/// <summary>
	/// Higher role sorts first, and within the same role, higher power comes first.
	/// </summary>
	private int SortByRoleAndRespect(Transform a, Transform b)
	{
		if (a.GetComponent<UISortableByRole> ().Role > b.GetComponent<UISortableByRole> ().Role)
		{
			return -1;
		}
		else if (a.GetComponent<UISortableByRole> ().Role == b.GetComponent<UISortableByRole> ().Role
		        && a.GetComponent<UISortableByRole> ().Power > b.GetComponent<UISortableByRole> ().Power)
		{
			return -1;
		}
		return 1;
	}

	public void InitializeMemberlist(List<AllianceMember> members, bool showActivitiyIndicator)
	{
		DeferredMemberlist (members, showActivitiyIndicator);
	}

	private void DeferredMemberlist(List<AllianceMember> members, bool showActivitiyIndicator)
	{
		MemberTable.ClearContent ();

		// Clone the prefab for each existing member
		Roles = new List<AllianceRoleType> ();
		// Roles collects each role once, in order of first appearance: one leader and two
		// assistants give three entries and two sub-headers.
		foreach (var member in members)
		{
			if (!Roles.Contains (member.Role))
				Roles.Add (member.Role);

			GameObject entry = NGUITools.AddChild (MemberTable.gameObject, MemberEntryPrefab);
			entry.GetComponent<UIMemberlistEntry> ().SetMember (member, Internal, showActivitiyIndicator);
		}

		foreach (AllianceRoleType role in Roles)
		{
			GameObject subHeader = NGUITools.AddChild (MemberTable.gameObject, SubHeaderPrefab);
			subHeader.GetComponent<UIMemberlistSubHeader> ().SetTitle (role);
		}
		MemberTable.DelayedReposition ();
	}
}
