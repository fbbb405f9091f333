/*
 * Turns alliance and blackmailing network messages into cached client state and re-raises them as
 * GameApi events, and wraps the matching outgoing requests around Client.Send.
 * StartFeatureAlliance and StartFeatureBlackmailing each subscribe lambdas to static message
 * events; the handlers update shared fields such as _Alliance, GiftCount, _Invitations,
 * _HelpRequests and the blackmailing arrays before notifying listeners. AllianceLeft gets one
 * subscriber from each start method, so leaving an alliance clears both the alliance counters and
 * the blackmailing state. StartFeatureBlackmailing allocates the fund array before its handlers
 * can write into it.
 */
using System;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using System.Linq;
using DisableLogging;

public partial class GameApi : UnityEngine.MonoBehaviour {

	//---------------------------------------------------------------------------
	//  EVENTS:
	//---------------------------------------------------------------------------
	#region
	public event AlliancePropertyChangeHandler OnAlliancePropertyChange;

	public event InvitationReceivedHandler OnInvitationReceived;

	public event InvitationRemovedHandler OnInvitationRemoved;

	public event InvitationCountHandler OnInvitationCount;

	public event InvitationDataHandler OnInvitationData;

	public event AllianceStoreHandler OnAllianceStoreData;

	public event AllianceGiftCountHandler OnAllianceGiftCount;

	public event AllianceGiftReceivedHandler OnAllianceGiftReceived;

	public event AllianceGiftRemovedHandler OnAllianceGiftRemoved;

	public event AllianceGiftDataHandler OnAllianceGiftData;

	public event SuggestedAllianceHandler OnSuggestedAlliance;

	public event HelpReceivedHandler OnHelpReceived;

	/// <summary>
	/// Runs as a scheduler job at each distinct help-request expiry time and re-publishes
	/// HelpRequests, so listeners can refresh their count once a request lapses.
	/// </summary>
	void CheckHelpRequestsExpiration()
	{
		Logger.Log("CheckHelpRequestsExpiration");
		if (OnHelpRequestsChanged != null)
			OnHelpRequestsChanged(HelpRequests);
	}

	//---------------------------------------------------------------------------
	//  MESSAGES/FEATURE:
	//---------------------------------------------------------------------------
	void StartFeatureAlliance() {
		AllianceJoined    .OnEvent += (data) => { 
			Logger.Log("AllianceJoined"+data.Data.Id);
			// A new AllianceStatus object is built on each join or update instead of editing the
			// old one, then it is passed to listeners.
			_Alliance = new AllianceStatus() { Id= data.Data.Id, Name = data.Data.Name, Role = data.Data.Role };

			if (OnAllianceStatusChange != null)
				OnAllianceStatusChange(_Alliance);
		};
		AllianceUpdated   .OnEvent += (data) => {
			Logger.Log("AllianceUpdated"+data.Data.Id);
			_Alliance = new AllianceStatus() { Id= data.Data.Id, Name = data.Data.Name, Role = data.Data.Role };

			if (OnAllianceStatusChange != null)
				OnAllianceStatusChange(_Alliance);
		};
		// Resets the alliance, gift count and help requests to empty or zero and raises each event
		// with that value.
		AllianceLeft      .OnEvent += (data) => {
			Logger.Log("AllianceLeft"+data);
			_Alliance = null;
			
			if (OnAllianceStatusChange != null)
				OnAllianceStatusChange(_Alliance);

			GiftCount = 0;
			if (OnAllianceGiftCount != null)
				OnAllianceGiftCount(0);

			_HelpRequests = 0;
			_HelpRequestsExpiration = null;
			if (OnHelpRequestsChanged != null)
				OnHelpRequestsChanged(0);
		};
		CALTAVIA.Network.Messages.AllianceDetails.OnEvent += (data) => { 
            if (OnAllianceDetails != null)
            {
                OnAllianceDetails(data.Data);

                // The leader lookup runs only inside the OnAllianceDetails subscriber check and
                // only for the player's own alliance; Find returns the first member whose role is
                // LEADER, or null, in which case the last known leader is kept.
                if (Alliance != null && data.Data.Id == Alliance.Id)
                {
                    var m = data.Data.Members.Find(delegate (AllianceMember member) {
                        return member.Role == AllianceRoleType.LEADER;
                    });
                    if (m != null) {
                        LastAllianceLeaderId = m.Id;
                        LastAllianceLeaderName = m.Name;
                    }
                }
            }
		};

        HelpCount         .OnEvent += (data) => { 
			// The count and timestamp are stored only once a player status exists, but the change
			// event is raised either way.
			if (_PlayerStatus != null) {
				_PlayerStatus.HelpCount = data.Data.NewValue;
				_PlayerStatus.HelpTime = data.Data.Timestamp;
			}

			if (OnHelpRequestsChanged != null)
				OnHelpRequestsChanged(HelpRequests);
		};
		CALTAVIA.Network.Messages.HelpRequests.OnEvent += (data) => {
			_HelpRequests = data.Data.Count;
			_HelpRequestsExpiration = data.Data.Expires;

			// Sorts the expiry times in ascending order, then adds one scheduler job per distinct
			// time; for example [30, 10, 30] becomes [10, 30, 30] and schedules jobs at 10 and 30.
			// Math.Sign turns the long difference into the int result the comparer needs.
			if (_HelpRequestsExpiration != null && _HelpRequestsExpiration.Length > 0) {
				Array.Sort(_HelpRequestsExpiration, (a, b) => Math.Sign(a - b)); //Array.Sort produces ascending order.
				long last = -1;
				foreach (long l in _HelpRequestsExpiration) {
					if (l != last) {
						Scheduler.AddJob(l, CheckHelpRequestsExpiration);
						last = l;
					}
				}
			}

			if (OnHelpRequestsChanged != null)
				OnHelpRequestsChanged(HelpRequests);
		};
		HelpReceived      .OnEvent += (data) => {
			if (OnHelpReceived != null)
				OnHelpReceived(data.Data.SenderName);
		};

		AllianceSearchResults.OnEvent += (data) => {
			if (OnFindAllianceResult != null) {
				int counter = 0;
				foreach (AllianceSearchResults.AllianceSearchRecord record in data.Data.Items) {
					++counter;
					// The third argument is true while more results follow, either later in this
					// batch or from the server; with three items and More false it goes true,
					// true, false.
					OnFindAllianceResult(data.Data.Query, record, (data.Data.More || (counter < data.Data.Items.Count)));
				}
				// An empty batch still produces one callback, with a null record and false, so
				// listeners see the search end.
				if (counter == 0)
					OnFindAllianceResult(data.Data.Query, null, false);
			}
		};

		AlliancePropertyChanged .OnEvent += (data) => {
			if (OnAlliancePropertyChange != null)
				OnAlliancePropertyChange(data.Data.PropertyName, data.Data.NewValue, data.Data.OldValue, data.Data.PlayerId, data.Data.PlayerName);
		};

		InvitationReceived.OnEvent += (data) => {
			// Each received invitation adds one to the local count; an InvitationCount message
			// later replaces it with the server's value.
			++_Invitations;
			if (OnInvitationReceived != null)
				OnInvitationReceived(data.Data.Id, data.Data.SenderName, data.Data.AllianceName);
			if (OnInvitationCount != null)
				OnInvitationCount(_Invitations);
		};
		InvitationCount.OnEvent += (data) => {
			_Invitations = data.Data.Count;
			if (OnInvitationCount != null)
				OnInvitationCount(_Invitations);
		};
		InvitationRemoved.OnEvent += (data) => {
			if (OnInvitationRemoved != null)
				OnInvitationRemoved(data.Data.Id);
		};
		CALTAVIA.Network.Messages.InvitationData.OnEvent += (data) => {
			if (OnInvitationData != null)
				OnInvitationData(data.Data);
		};

		AllianceStore.OnEvent += (data) => {
			if (OnAllianceStoreData != null)
				OnAllianceStoreData(data.Data.Coins, data.Data.Items);
		};

		AllianceGiftCount.OnEvent += (data) => {
			GiftCount = data.Data.Count;
			if (OnAllianceGiftCount != null)
				OnAllianceGiftCount(GiftCount);
		};
		AllianceGiftLevel.OnEvent += (data) => {
			if (OnAllianceGiftData != null)
				OnAllianceGiftData(data.Data.Level, data.Data.Points, data.Data.Next);
		};
		AllianceGiftReceived.OnEvent += (data) => {
			// Only gifts flagged as new raise the count, but the count event fires for every
			// received gift.
			if (data.Data.IsNew)
				++GiftCount;
			if (OnAllianceGiftCount != null)
				OnAllianceGiftCount(GiftCount);
			if (OnAllianceGiftReceived != null)
				OnAllianceGiftReceived(data.Data);
		};
		AllianceGiftRemoved.OnEvent += (data) => {
			// Subtracts one per removed id and clamps at zero, so a count of 2 with 3 removed ids
			// becomes 0; then one removal event is raised per id.
			GiftCount = Math.Max(0, GiftCount - data.Data.Ids.Length);
			if (OnAllianceGiftCount != null)
				OnAllianceGiftCount(GiftCount);
			if (OnAllianceGiftRemoved != null)
				foreach (string id in data.Data.Ids)
					OnAllianceGiftRemoved(id);
		};

		SuggestedAlliances.OnEvent += (data) => {
			if (OnSuggestedAlliance != null)
				foreach (SuggestedAlliances.SuggestedAlliance sg in data.Suggestions())
					OnSuggestedAlliance(sg);
		};


		// Retention updates go out as a property change named "retentionPhase", with the start in
		// the new-value slot, the end in the old-value slot, player id 0 and a null name.
		AllianceRetentionUpdated.OnEvent += (data) => {
			Logger.Log("OnAllianceRetentionUpdated("+data.Data.Start+","+data.Data.End+")");
			
			if (OnAlliancePropertyChange != null)
				OnAlliancePropertyChange("retentionPhase", data.Data.Start.ToString(), data.Data.End.ToString(), 0, null);
		};
	}
	#endregion

	//---------------------------------------------------------------------------
	//  MEMBERS:
	//---------------------------------------------------------------------------
	#region
	public int WithdrawLimit             { get { return Alliance == null ? 0 : WITHDRAW_LIMITS[(int)Alliance.Role]; } }
	/// <summary>
	/// Last request count from the server; reset to 0 when leaving an alliance or on relogin.
	/// </summary>
	public int      BlackmailingRequests { get; private set; }

	/// <summary>
	/// A five-slot array that is allocated once and then overwritten in place, so every
	/// OnBlackmailingFundsUpdated call hands out the same array instance.
	/// </summary>
	public long[] BlackmailingFunds { get; private set; }
	public long[] BlackmailedIds    { get; private set; }


	public event GenericHandler <int>     OnBlackmailingRequestsUpdated;
	public event GenericHandler <long>    OnBlackmailingWithdrawUpdated;
	public event GenericHandler <long[]>  OnBlackmailingFundsUpdated;
    #endregion

    //---------------------------------------------------------------------------
    //  MESSAGE/FEATURE: Blackmailing
    //---------------------------------------------------------------------------
    void StartFeatureBlackmailing() {
		// Sets the state before any handler is subscribed, so the fund handlers always find a
		// five-element array to write into.
		Withdraw = new WithdrawData() {WdAmt=0, WdRst=0};
		BlackmailingFunds = new long[5];
		BlackmailedIds    = new long[0];

		//
		//	RECEIVE HANDLERS:
		//

		BlackmailingCount.OnEvent += (data) => {
			BlackmailingRequests = data.Data.Count;
			if (OnBlackmailingRequestsUpdated != null)
				OnBlackmailingRequestsUpdated(data.Data.Count);
		};

		BlackmailingRelationsUpdated.OnEvent += (data) => {
			// Relation updates for any alliance other than the player's own are ignored.
			if (Alliance != null &&
				Alliance.Id == data.Data.AllianceId) {
				BlackmailedIds = data.Data.Ids;
				if (OnBlackmailingRelationsUpdated != null)
					OnBlackmailingRelationsUpdated(BlackmailedIds);
			}
		};

		CALTAVIA.Network.Messages.BlackmailingWithdraw.OnEvent += (data) => {
			// Withdraw data is ignored while the player has no alliance; listeners get only the
			// amount, and the other value is kept in Withdraw.
			if (_Alliance != null) {
				Withdraw.WdAmt = data.Data.Amt;
				Withdraw.WdRst = data.Data.Rst;
				if (OnBlackmailingWithdrawUpdated != null)
					OnBlackmailingWithdrawUpdated(Withdraw.WdAmt);
			}
		};

		CALTAVIA.Network.Messages.BlackmailingFunds.OnEvent += (data) => {
			// Copies the first five values into the existing array rather than replacing it;
			// Array.Copy throws if the message holds fewer than five.
			Array.Copy(data.Data, BlackmailingFunds, 5);
			if (OnBlackmailingFundsUpdated != null)
				OnBlackmailingFundsUpdated(BlackmailingFunds);
		};

		// A second AllianceLeft subscriber, added beside the one in StartFeatureAlliance, clears
		// the blackmailing state and raises an event for each part.
		AllianceLeft.OnEvent += (data) => {
			BlackmailingRequests = 0;
			if (OnBlackmailingRequestsUpdated != null)
				OnBlackmailingRequestsUpdated(0);
			BlackmailingFunds[0] = BlackmailingFunds[1] = BlackmailingFunds[2] =
				BlackmailingFunds[3] = BlackmailingFunds[4] = 0;
			if (OnBlackmailingFundsUpdated != null)
				OnBlackmailingFundsUpdated(BlackmailingFunds);

			BlackmailedIds = new long[0];
			if (OnBlackmailingRelationsUpdated != null)
				OnBlackmailingRelationsUpdated(BlackmailedIds);
		};

		BlackmailingTaxUpdated.OnEvent += (data) => {
			if (Alliance != null) {
				Alliance.Tax = data.Data.Tax;
				if (OnBlackmailingTaxUpdated != null)
					OnBlackmailingTaxUpdated(Alliance.Tax);
			}
		};

		//
		//	RELOGIN:
		//

		OnReLogin += () => {
			BlackmailingRequests = 0;
			BlackmailedIds = new long[0];
			BlackmailingFunds[0] = BlackmailingFunds[1] = BlackmailingFunds[2] =
				BlackmailingFunds[3] = BlackmailingFunds[4] = 0;
		};
	}

	//
	//	SEND HANDLERS:
	//

	public CALTAVIA.Network.Requests.BlackmailingCreate     BlackmailingCreate       (long allianceId, int taxRate, string message) {
		// Each send method builds the request object from its arguments and returns what
		// Client.Send returns for it.
		return Client.Send(new CALTAVIA.Network.Requests.BlackmailingCreate(allianceId, taxRate, message));
	}
	
	/// <summary>
	/// The five values are passed to the request in the same order they are given.
	/// </summary>
	public CALTAVIA.Network.Requests.BlackmailingWithdraw   BlackmailingWithdraw     (int type1, int type2, int type3, int type4, int type5) {
		return Client.Send(new CALTAVIA.Network.Requests.BlackmailingWithdraw(type1, type2, type3, type4, type5));
	}

	public CALTAVIA.Network.Requests.BlackmailingAcceptCancel BlackmailingAcceptCancel (bool accept, string blackmailingId) {
		return Client.Send(new CALTAVIA.Network.Requests.BlackmailingAcceptCancel(accept, blackmailingId));
	}

	public CALTAVIA.Network.Requests.BlackmailingGetStats     BlackmailingGetStats     () {
		return Client.Send(new CALTAVIA.Network.Requests.BlackmailingGetStats());
	}

	public CALTAVIA.Network.Requests.BlackmailingGetRelations BlackmailingGetRelations (long allianceId, bool incoming, bool outgoing) {
		return Client.Send(new CALTAVIA.Network.Requests.BlackmailingGetRelations(allianceId, incoming, outgoing));
	}

	public CALTAVIA.Network.Requests.BlackmailingGetWithdrawLog BlackmailingGetWithdrawLog (long after, int days) {
		return Client.Send(new CALTAVIA.Network.Requests.BlackmailingGetWithdrawLog(after, days));
	}

	public CALTAVIA.Network.Requests.BlackmailingGetDepositLog  BlackmailingGetDepositLog  (bool incoming) {
		return Client.Send(new CALTAVIA.Network.Requests.BlackmailingGetDepositLog(incoming));
	}
}
