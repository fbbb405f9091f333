/*
 * Fills one alliance search result row from its Record when the row starts, and opens that
 * alliance's detail view when the row is clicked.
 */
using UnityEngine;
using DisableLogging;
public class UIAllianceSearchEntry : MonoBehaviour
{
	public IAllianceResult Record;
	public UILabel NameLabel;
	public UILabel MembersLabel;
	public UILabel PowerLabel;
	public UILabel JoinMode;

	// Use this for initialization
	void Start ()
	{
		NameLabel.text = string.Format("{0}", Record.GetDisplayName());
		// Member count is shown against a fixed capacity of 100, so a record with 37 members shows
		// "37/100".
		MembersLabel.text = string.Format("{0}/100", Record.GetMembercount());
		PowerLabel.text = NumberFormatter.Number(Record.GetPower());
		JoinMode.text = GarnetecLocalization.GetFormattedValue(string.Concat("joinmode.", Record.GetJoinMode().ToString()));
	}

	public void OnEntryClicked() 
	{
		Logger.Log("Clicked on found alliance :" + Record.GetDisplayName());
		UIViewManager.Instance.ShowAllianceDetailView(Record.GetId(), Record);
	}
}
