/*
 * One row that holds either an alliance invitation or a blackmailing offer, depending on which
 * Initialize was called. Accept and Decline choose their request by whether CurrentBlackmailing is
 * set. Accepting an invitation while already in an alliance first asks for confirmation, then
 * leaves the alliance, then accepts.
 */
using UnityEngine;
using CALTAVIA.Network.Objects;

public class UIInvitationEntry : MonoBehaviour {

	public UILabel Subject;
	public FFEmojiLabelAddon Body;
	public UILabel DateLabel;
	
	InvitationData CurrentInvite;
	BlackmailingRelation CurrentBlackmailing;
	
	public void Initialize(InvitationData data)
	{
	    // The "1_" and "0_" prefixes give the two kinds of row different GameObject names.
	    this.name = "1_" + data.Id;
		CurrentInvite = data;
				
		Subject.text = data.Sender.Label;
		Body.text = GarnetecLocalization.GetFormattedValue("ui.invitation_body", data.Sender.Label, data.AllianceName);
	}
	
	public void Initialize(BlackmailingRelation data)
	{
	    this.name = "0_" + data.Date;
		CurrentBlackmailing = data;
				
		Subject.text = GarnetecLocalization.GetFormattedValue("ui.blkml.offer_detail", data.Tax, data.Label);
		Body.text = ! string.IsNullOrEmpty(data.Message) ? ("\"" + data.Message + "\"") : string.Empty;
	}
	
	public void AcceptRequest()
	{
	    // Uses CurrentInvite, so it needs the invitation Initialize to have run.
	    UIViewManager.Instance.WatchRequest(GameApi.Instance.AcceptInvitation(CurrentInvite.Id));		
	}
	
	public void Accept()
	{
		if(CurrentBlackmailing != null)
		{
		    var request = UIViewManager.Instance.WatchRequest(GameApi.Instance.BlackmailingAcceptCancel(true, CurrentBlackmailing.Id));
		    // The outcome arrives later through OnFinished on the watched request.
		    request.OnFinished += (bool success)=>
		    {
    		    if(success)
    		    {
    				UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.blkml.accept_confirm"));
			        
    		    }
		    	else if(request.Error != null && request.Error.Contains("MAX_TOTAL_TAX_RATE_exceeded"))
		    	{
		    		UIViewManager.Instance.ShowModal( GarnetecLocalization.GetFormattedValue("ui.blkml.offer_brief",CurrentBlackmailing.Tax),
		    		                                  GarnetecLocalization.GetFormattedValue("ui.blkml.accept_error_message",75));
		    	}
		    };
		}
		else if(GameApi.Instance.Alliance != null)
		{
		    // Leaving the alliance must succeed before the invitation is accepted, so
		    // AcceptRequest runs only inside the leave request's success callback.
		    UIViewManager.Instance.ShowModalConfirmation(GarnetecLocalization.GetFormattedValue("ui.confirm_switch_alliance_title"),
					GarnetecLocalization.GetFormattedValue("ui.confirm_switch_alliance_body"), delegate(bool confirmed) 
				    {
					    if(confirmed) {
						    var request = UIViewManager.Instance.WatchRequest(GameApi.Instance.LeaveAlliance());
						    request.OnFinished += (bool success)=>
						    {
							    if(success)
							    {
								    UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.invitation_accepted"));
								    this.AcceptRequest();
							    }
						    };
					    } 
				    }, false);
		}
		else
		{
			this.AcceptRequest();
		}
	}
	
	public void Decline()
	{
		if(CurrentBlackmailing != null)
		{
		    var request = UIViewManager.Instance.WatchRequest(GameApi.Instance.BlackmailingAcceptCancel(false, CurrentBlackmailing.Id));
		    request.OnFinished += (bool success)=>
		    {
    		    if(success)
    		    {
    				UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.blkml.reject_confirm"));
    		    }
		    };
		}
		else {
		    var request = UIViewManager.Instance.WatchRequest(GameApi.Instance.DeclineInvitation(CurrentInvite.Id));
		    request.OnFinished += (bool success)=>
		    {
    		    if(success)
    		    {
    				UIViewManager.Instance.ShowNotification(GarnetecLocalization.GetFormattedValue("ui.invitation_declined"));
    		    }
		    };
		}
	}
}
