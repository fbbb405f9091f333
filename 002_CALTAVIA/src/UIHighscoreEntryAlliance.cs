/*
 * Alliance version of the highscore row: it runs the base fill, then adds a member count shown as
 * "n/100", and opens the alliance detail view for CurrentEntry.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIHighscoreEntryAlliance : UIHighscoreEntry {
	
	public UILabel AllianceMemberLabel;
	
	public override void Initialize(HighScoreRecord entry)
	{
		base.Initialize(entry);
		
        // A count of 0 or less leaves the label empty rather than showing "0/100".
        if (entry.MemberCount > 0)
		{
            AllianceMemberLabel.text = string.Format("{0}/100", entry.MemberCount);
		}
		else
		{
			AllianceMemberLabel.text = string.Empty;
		}
	}
	
	public override void Initialize(GameEventHighscoreEntry entry)
	{
		this.Initialize(HighScoreRecord.ConvertFromEventEntry(entry));
	}

	public void ShowAllianceDetail()
	{
		UIViewManager.Instance.ShowAllianceDetailView(CurrentEntry.AllianceId, null);
	}
}
