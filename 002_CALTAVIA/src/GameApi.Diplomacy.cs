/*
 * Keeps the friend and foe alliance id lists for the player's own alliance, and sends requests to
 * change a diplomacy status or fetch details. StartFeatureDiplomacy subscribes the handlers. An
 * update message for our alliance replaces both lists and raises OnDiplomacyUpdated. A details
 * message for our alliance is only forwarded through OnDiplomacyDetails and is not stored. A null
 * alliance status or a re-login resets both lists to empty and notifies listeners.
 */
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using UnityEngine;

public partial class GameApi : MonoBehaviour
{
	/// Diplomacy 
	public event DiplomacyDetailsHandler OnDiplomacyDetails;
	public DiplomacyEdit SetDiplomacyStatus(long allianceId, DiplomacyStatusType status)
	{
		// The request takes the status as a plain int, so the enum is cast.
		return Client.Send(new DiplomacyEdit(allianceId, (int)status));
	}
	
	public CALTAVIA.Network.Requests.DiplomacyDetails GetDiplomacyDetails()
	{
		return Client.Send(new CALTAVIA.Network.Requests.DiplomacyDetails());
	}
	
	void StartFeatureDiplomacy()
	{
		// Wipe on start
		FriendAllianceIds = 
		FoeAllianceIds = new long[0];

		DiplomacyUpdated.OnEvent += delegate(DiplomacyUpdated data)
		{
			// Messages about any other alliance, or arriving while not in one, are ignored.
			if(IsInAlliance && Alliance.Id == data.Data.Id)
			{
				FriendAllianceIds = data.Data.Friends;
				FoeAllianceIds = data.Data.Foes;

				if(OnDiplomacyUpdated != null)
					OnDiplomacyUpdated(data.Data.Friends, data.Data.Foes);
			}
		};
		CALTAVIA.Network.Messages.DiplomacyDetails.OnEvent += delegate(CALTAVIA.Network.Messages.DiplomacyDetails data)
		{			
			if(IsInAlliance && Alliance.Id == data.Data.Id)
			{
				if(OnDiplomacyDetails != null)
					OnDiplomacyDetails(data.Data.Friends, data.Data.Foes);
			}
		};

		OnAllianceStatusChange += delegate(AllianceStatus status)
		{
			// Wipe it
			if(status == null)
			{
				// The chained assignment leaves both fields pointing at one shared zero-length
				// array.
				FriendAllianceIds = 
				FoeAllianceIds = new long[0];	

				if(OnDiplomacyUpdated != null)
					OnDiplomacyUpdated(FriendAllianceIds, FoeAllianceIds);
			}
		};

		OnReLogin += delegate()
		{
			// Wipe on relogin
			FriendAllianceIds = 
			FoeAllianceIds = new long[0];			

			if(OnDiplomacyUpdated != null)
				OnDiplomacyUpdated(FriendAllianceIds, FoeAllianceIds);
		};
	}
}
