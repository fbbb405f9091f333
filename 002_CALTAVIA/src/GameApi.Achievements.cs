/*
 * Keeps the player's achievements current. Logging in, claiming an achievement and an unlock event
 * each call GetAchievements. AchievementDetails events fill the _NextAchievements buffer by
 * category. When the newest request finishes successfully, that buffer is published as
 * Achievements with a suggestion picked, and listeners are told. StartFeatureAchievements must run
 * before ClaimableAchievements is read, because it creates the first empty data.
 */
using System.Collections.Generic;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public partial class GameApi : UnityEngine.MonoBehaviour {

	public AchievementsData Achievements {
		get;
		private set;
	}

	public int ClaimableAchievements {
		get { return Achievements.Completed.Count; }
	}

	public GetAchievements GetAchievements() {
		// Numbering the requests lets only the newest one publish; a reply to an older request
		// that finishes later is dropped. Clearing the buffer throws away partial data from
		// earlier requests.
		int issued = ++_GetAchievementsIssued;
		_NextAchievements = null;
		GetAchievements request = Client.Send(new GetAchievements());
		request.OnFinished += (success) => {
			if (success && issued == _GetAchievementsIssued && _NextAchievements != null)
				PublishAchievements(_NextAchievements);
		};
		return request;
	}

	public ClaimAchievement ClaimAchievement(int achievementId) {
		ClaimAchievement request = Client.Send(new ClaimAchievement(achievementId));
		request.OnFinished += (success) => {
			if (success)
				GetAchievements();
		};
		return request;
	}

	void StartFeatureAchievements() {
		Achievements = new AchievementsData(0);

		OnLoginStatus += (loggedIn) => {
			if (loggedIn)
				GetAchievements();
		};

		AchievementDetails.OnEvent += (sequenceId, achievement) => {
			// A new sequence id starts a fresh buffer, so details from different batches never
			// mix. A null achievement with a new id still gives an empty set.
			if (_NextAchievements == null || _NextAchievements.LastUpdate != sequenceId)
				_NextAchievements = new AchievementsData(sequenceId);
			if (achievement != null)
				AchievementList(_NextAchievements, achievement.Category).Add(achievement);
		};

		AchievementUnlocked.OnEvent += (data) => {
			if (OnAchievementUnlocked != null)
				OnAchievementUnlocked(data.Data);
			GetAchievements();
		};
	}

	static List<PlayerAchievement> AchievementList(AchievementsData data, string category) {
		switch ((category ?? string.Empty).ToLowerInvariant()) {
		case "buildings": return data.Buildings;
		case "research": return data.Research;
		case "units": return data.Units;
		case "defense": return data.Defense;
		case "completed": return data.Completed;
		default: return data.Other;
		}
	}

	void PublishAchievements(AchievementsData data) {
		// Picks the candidate with the smallest Priority; on ties the first one seen is kept.
		foreach (PlayerAchievement candidate in data.Candidates()) {
			if (data.Suggestion == null || candidate.Priority < data.Suggestion.Priority)
				data.Suggestion = candidate;
		}
		int oldSuggestion = Achievements.SuggestedId;
		Achievements = data;
		_NextAchievements = null;
		if (OnAchievementsUpdated != null)
			OnAchievementsUpdated(data);
		if (data.SuggestedId != oldSuggestion && OnAchievementSuggestionChanged != null)
			OnAchievementSuggestionChanged(data.Suggestion);
	}
}
