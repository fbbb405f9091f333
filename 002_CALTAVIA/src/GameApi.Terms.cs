/*
 * Keeps the player's terms acceptance states and the set of server-wide effects active now.
 * TermsUpdated events store the new state and report both the old and new value.
 * ServerEffectsSchedule events replace the whole schedule and add a Scheduler job at each future
 * start and end. They then recompute the current effects at once. Each recompute compares against
 * the previous set and fires OnCurrentServerEffectsUpdated only when something was added or
 * removed.
 */
using System.Collections.Generic;
using System.Linq;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;

public partial class GameApi : UnityEngine.MonoBehaviour {

	public delegate void TermsUpdatedHandler(TermsData.TermsType key, TermsData.State value, TermsData.State oldValue);
	public delegate void ServerEffectsUpdatedHandler(ICollection<ServerEffectsSchedule.EventData> added, ICollection<ServerEffectsSchedule.EventData> removed);

	public event TermsUpdatedHandler OnTermsUpdated;
	public event ServerEffectsUpdatedHandler OnCurrentServerEffectsUpdated;

	private ServerEffectsSchedule.EventData[] _ServerEffectsSchedule = new ServerEffectsSchedule.EventData[0];

	public TermsData Terms {
		get;
		private set;
	}

	public ServerEffectsSchedule.EventData[] CurrentServerEffects {
		get;
		private set;
	}

	public AcceptTerms AcceptTermsAnalytics(bool accepted) {
		return Client.Send(new AcceptTerms(TermsData.TermsType.Analytics.ToString(), accepted));
	}

	void StartFeatureTerms() {
		Terms = new TermsData();
		CurrentServerEffects = new ServerEffectsSchedule.EventData[0];

		TermsUpdated.OnEvent += (data) => {
			TermsData.State oldValue = Terms.Get(data.Data.Key);
			TermsData.State value = Terms.Set(data.Data.Key, data.Data.NewValue);
			if (OnTermsUpdated != null)
				OnTermsUpdated(data.Data.Key, value, oldValue);
		};

		ServerEffectsSchedule.OnEvent += (data) => {
			// A null schedule counts as empty. Jobs from an earlier schedule stay registered and
			// trigger recomputes, which read only the latest schedule.
			_ServerEffectsSchedule = data.Data ?? new ServerEffectsSchedule.EventData[0];
			long now = GetServerTime();
			foreach (ServerEffectsSchedule.EventData effect in _ServerEffectsSchedule) {
				if (effect.Start > now)
					Scheduler.AddJob(effect.Start, UpdateCurrentServerEffects);
				if (effect.End > now)
					Scheduler.AddJob(effect.End, UpdateCurrentServerEffects);
			}
			UpdateCurrentServerEffects();
		};
	}

	void UpdateCurrentServerEffects() {
		long now = GetServerTime();
		ServerEffectsSchedule.EventData[] current = _ServerEffectsSchedule.Where(effect => effect.IsValid(now)).ToArray();
		// Except uses EventData's own equality and also drops duplicates.
		List<ServerEffectsSchedule.EventData> added = current.Except(CurrentServerEffects).ToList();
		List<ServerEffectsSchedule.EventData> removed = CurrentServerEffects.Except(current).ToList();
		CurrentServerEffects = current;
		if ((added.Count > 0 || removed.Count > 0) && OnCurrentServerEffectsUpdated != null)
			OnCurrentServerEffectsUpdated(added, removed);
	}
}
