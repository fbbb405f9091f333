/*
 * Exposes the player's alliance status and counters. It sends alliance requests for joining and
 * leaving, search, member ranks, invitations, settings, gifts, the store and help. Each goes
 * through Client.Send and is returned to the caller, and these methods change no local state here.
 * HelpRequests counts from a list of expiry times when one is held, or else returns a stored
 * count. GetRetentionActivityGiftLevel maps points onto the thresholds in RetentionGiftLevel.
 */
using System;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public partial class GameApi : UnityEngine.MonoBehaviour {

	public AllianceStatus Alliance {
		get { return _Alliance; }
	}

	public bool IsInAlliance {
		get { return _Alliance != null; }
	}

	public int GiftCount {
		get;
		private set;
	}

	public int HelpRequests {
		get {
			// Without an expiry list the stored count is returned as it is. With one, only
			// requests whose expiry is still after the server time count, so the number drops as
			// time passes even when no event arrives.
			if (_HelpRequestsExpiration == null)
				return _HelpRequests;
			long now = GetServerTime();
			int open = 0;
			foreach (long expires in _HelpRequestsExpiration) {
				if (expires > now)
					++open;
			}
			return open;
		}
	}

	/// <summary>
	/// Counts thresholds from the start of RetentionGiftLevel until the first one above the points.
	/// Example: thresholds 100, 250 and 500 with 300 points give level 2, reached 250 and
	/// nextPoints 500. Progress is then (300-250)/(500-250) = 0.2.
	/// </summary>
	public int GetRetentionActivityGiftLevel(int points, out int nextPoints, out float progress) {
		int level = 0;
		int reached = 0;
		while (level < RetentionGiftLevel.Length && points >= RetentionGiftLevel[level]) {
			reached = RetentionGiftLevel[level];
			++level;
		}
		// Past the last threshold, nextPoints repeats the last one reached and progress is 1. With
		// no thresholds, level, nextPoints and reached are all 0 and progress is also 1.
		nextPoints = level < RetentionGiftLevel.Length ? RetentionGiftLevel[level] : reached;
		progress = nextPoints > reached ? (float)(points - reached) / (nextPoints - reached) : 1f;
		return level;
	}

	public CreateAlliance CreateAlliance(string tag, string name, string description, string motd, JoinModeType joinMode) {
		return Client.Send(new CreateAlliance(tag, name, description, motd, joinMode));
	}

	public JoinAlliance JoinAlliance(long allianceId, string token = null) {
		return Client.Send(new JoinAlliance(allianceId, token));
	}

	public LeaveAlliance LeaveAlliance() {
		return Client.Send(new LeaveAlliance());
	}

	public FindAlliances FindAlliances(string query) {
		return Client.Send(new FindAlliances(query));
	}

	public GetAllianceDetails GetAllianceDetails(long allianceId) {
		return Client.Send(new GetAllianceDetails(allianceId));
	}

	public GetSuggestedAlliances GetSuggestedAlliances() {
		return Client.Send(new GetSuggestedAlliances());
	}

	public PromoteMember PromoteMember(long memberId) {
		return Client.Send(new PromoteMember(memberId));
	}

	public DemoteMember DemoteMember(long memberId) {
		return Client.Send(new DemoteMember(memberId));
	}

	public KickMember KickMember(long memberId) {
		return Client.Send(new KickMember(memberId));
	}

	public SendInvitation SendInvitation(long playerId) {
		return Client.Send(new SendInvitation(playerId));
	}

	public AcceptInvitation AcceptInvitation(string id) {
		return Client.Send(new AcceptInvitation(id));
	}

	public DeclineInvitation DeclineInvitation(string id) {
		return Client.Send(new DeclineInvitation(id));
	}

	public GetInvitations GetInvitations() {
		return Client.Send(new GetInvitations());
	}

	public AcknowledgeInvitations AcknowledgeInvitations(string[] ids) {
		return Client.Send(new AcknowledgeInvitations(ids));
	}

	public UpdateAllianceName UpdateAllianceName(string tag, string name) {
		return Client.Send(new UpdateAllianceName(tag, name));
	}

	public UpdateAllianceDescription UpdateAllianceDescription(string description) {
		return Client.Send(new UpdateAllianceDescription(description));
	}

	public UpdateAllianceMotd UpdateAllianceMotd(string motd) {
		return Client.Send(new UpdateAllianceMotd(motd));
	}

	public UpdateAllianceJoinMode UpdateAllianceJoinMode(JoinModeType joinMode) {
		return Client.Send(new UpdateAllianceJoinMode(joinMode));
	}

	public GetAllianceGifts GetAllianceGifts() {
		return Client.Send(new GetAllianceGifts());
	}

	public ClaimAllianceGift ClaimAllianceGift(string id = null) {
		return Client.Send(new ClaimAllianceGift(id));
	}

	public ClearAllianceGifts ClearAllianceGifts(string[] ids = null) {
		return Client.Send(new ClearAllianceGifts(ids));
	}

	public GetAllianceStore GetAllianceStore() {
		return Client.Send(new GetAllianceStore());
	}

	public BuyAllianceStore BuyAllianceStore(string itemKey, int itemCount) {
		return Client.Send(new BuyAllianceStore(itemKey, itemCount));
	}

	public RestockAllianceStore RestockAllianceStore(string itemKey, int itemCount) {
		return Client.Send(new RestockAllianceStore(itemKey, itemCount));
	}

	public SendHelp SendHelp() {
		return Client.Send(new SendHelp());
	}

	public RequestHelp RequestHelp(long taskId) {
		return Client.Send(new RequestHelp(taskId));
	}
}
