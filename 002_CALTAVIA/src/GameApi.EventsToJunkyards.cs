/*
 * Turns server-pushed messages for timed events, the hero, high scores, the hospital and incoming
 * troops into cached state and public C# events, and adds thin request methods that hand a new
 * request object to Client.Send and return what it gives back. Each StartFeature method sets up
 * its feature's state and then subscribes lambdas to the static OnEvent of the message types.
 * These methods must run before those messages arrive, or the cached fields are still unset when
 * the handlers use them. The handlers update shared state such as Hero, ClaimableEvents,
 * _EventSchedule, _HighScores and _PlayerStatus before raising the public events.
 * UpdateFeatureHero must then be called repeatedly so that the end of a hero's detention is
 * noticed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using Newtonsoft;
using Newtonsoft.Json;

using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;


public partial class GameApi : MonoBehaviour {
  #region mission
  #region event overview
  public event EventOverviewHandler OnEventOverview;

  /// <summary>
  /// The reply does not come from this return value. It arrives as a GameEventOverview message,
  /// which StartFeatureEvents forwards to OnEventOverview.
  /// </summary>
  public GetEventOverview GetEventOverview(GameEventClassType eventClass) {
    return Client.Send(new GetEventOverview(eventClass));
  }

  public GetEventStatus GetEventStatus() {
    return Client.Send(new GetEventStatus());
  }
  #endregion

  #region highscore
  public event EventHighscoreHandler OnEventHighscore;

  public GetEventHighscore GetEventHighscore(long eventId) {
    return Client.Send(new GetEventHighscore(eventId));
  }
  #endregion

  #region history
  public event EventHistoryHandler OnEventHistory;

  public GetEventHistory GetEventHistory() {
    return Client.Send(new GetEventHistory());
  }
  #endregion

  /// <summary>
  /// Starts with an empty schedule and claim list. A full status message rebuilds the list, and
  /// later per-event updates keep it in step one entry at a time.
  /// </summary>
  private void StartFeatureEvents() {
    _EventSchedule = new GameEventStatus.EventDataEntry[0];
    ClaimableEvents = new List<long>();

    GameEventStatus.OnEvent += (data) => {
      _EventSchedule = data.Data.Schedule;
      // Clearing before AddRange makes each full status replace the claim list, so entries from an
      // older status do not pile up.
      ClaimableEvents.Clear();
      ClaimableEvents.AddRange(data.Data.Claim);
    };

    GameEventStatusUpdated.OnEvent += (data) => {
      int index = ClaimableEvents.IndexOf(data.Data.Id);
      // An event counts as claimable while its level or rank differs from what was last claimed.
      // For example, Level 3 with ClaimedLevel 2 adds the id if it is absent; Level 3 with
      // ClaimedLevel 3 and equal ranks removes it if present. The index check keeps the id from
      // appearing twice.
      bool claimable = (data.Data.Level != data.Data.ClaimedLevel) || (data.Data.Rank != data.Data.ClaimedRank);

      if (claimable && index < 0) {
        ClaimableEvents.Add(data.Data.Id);
      }
      else if (!claimable && index >= 0) {
        ClaimableEvents.RemoveAt(index);
      }
    };

    GameEventOverview.OnEvent += (data) => {
      if (OnEventOverview != null) { OnEventOverview(data.Data.EventClass, data.Data.Values); }
    };

    GameEventHighscore.OnEvent += (data) => {
      if (OnEventHighscore != null) { OnEventHighscore(data.Data.Id, data.ValuesAsEntries); }
    };

    GameEventHistory.OnEvent += (data) => {
      if (OnEventHistory != null) { OnEventHistory(data.Data); }
    };
  }
  #endregion

  #region hero
  public HeroData Hero { get; private set; }

  /// <summary>
  /// Detention is still running while its end time is later than server time. The start value of 0
  /// counts as free whenever server time is positive.
  /// </summary>
  public bool HeroDetained { get { return Hero.DetainedUntil > GetServerTime(); } }

  public bool HeroDispatched { get { return Hero.Dispatched != null; } }

  public event HeroLevelUpHandler OnHeroLevelUp;

  public event HeroSkillPointsHandler OnHeroSkillPointsUpdated;

  public event HeroXpHandler OnHeroXpUpdated;

  public event HeroNameHandler OnHeroNameUpdated;

  public event HeroSkillHandler OnHeroSkillUpdated;

  public event HeroDetentionHandler OnHeroDetentionUpdated;

  public event HeroWantedHandler OnHeroWantedUpdated;

  public event HeroDispatchedHandler OnHeroDispatchedUpdated;

  public event MostWantedHandler OnMostWantedList;

  public LearnHeroSkill LearnHeroSkill(string key, bool maximise = false) {
    return Client.Send(new LearnHeroSkill(key, maximise));
  }

  public SpeedupDetention SpeedupDetention(string itemKey) {
    return Client.Send(new SpeedupDetention(itemKey));
  }

  public ChangeHeroName ChangeHeroName(string name, bool useCredits = false) {
    return Client.Send(new ChangeHeroName(name, useCredits));
  }

  public ChangeHeroPortrait ChangeHeroPortrait(int portraitId, bool useCredits = false) {
    return Client.Send(new ChangeHeroPortrait(portraitId, useCredits));
  }

  public ResetHeroSkills ResetHeroSkills(bool useCredits = false) {
    return Client.Send(new ResetHeroSkills(useCredits));
  }

  public GetMostWantedList GetMostWantedList(bool coequal = false) {
    return Client.Send(new GetMostWantedList(coequal));
  }

  private void StartFeatureHero() {
    // Placeholder values used until the server sends hero data. _WantedPoints starts at -1 and is
    // overwritten when a Wanted property change arrives.
    Hero = new HeroData { Name = "unknown", Portrait = 0, DetainedSince = 0, DetainedUntil = 0, _WantedPoints = -1, Wanted = 0.0F, Level = 1, Xp = 0, Skills = new Dictionary<string, int>(), Points = 0 };

    // A job's data is the end time it was scheduled with, and it only fires if that still equals
    // Hero.DetainedUntil. So stale jobs are dropped: if detention ends at 1000 and a speedup moves
    // it to 800, the job for 1000 finds 1000 != 800 and does nothing, while the job for 800
    // notifies.
    HeroDetentionOverScheduler = new FFScheduler<long>((jobData) => {
      if (OnHeroDetentionUpdated != null && jobData == Hero.DetainedUntil) {
        DisableLogging.Logger.Log("Hero Detention over?");
        OnHeroDetentionUpdated(Hero.DetainedSince, Hero.DetainedUntil);
      }
    });

    HeroLevelUp.OnEvent += (data) => {
      Hero.Level = data.Data.NewValue;
      if (OnHeroLevelUp != null) { OnHeroLevelUp(data.Data.NewValue, data.Data.OldValue, data.Data.Power, data.Data.Credits, data.Data.SkillPoints); }
    };

    HeroSkillPointsUpdated.OnEvent += (data) => {
      Hero.Points = data.Data.NewValue;
      if (OnHeroSkillPointsUpdated != null) { OnHeroSkillPointsUpdated(data.Data.NewValue, data.Data.OldValue); }
    };

    HeroXpUpdated.OnEvent += (data) => {
      Hero.Xp = data.Data.NewValue;
      if (OnHeroXpUpdated != null) { OnHeroXpUpdated(data.Data.NewValue, data.Data.OldValue); }
    };

    HeroSkillUpdated.OnEvent += (data) => {
      // The indexer adds a skill that is not yet known or overwrites its level.
      Hero.Skills[data.Data.Key] = data.Data.NewValue;
      if (OnApiPropertyChanged != null) { OnApiPropertyChanged(ApiPropertyType.hero); }
      if (OnHeroSkillUpdated != null) { OnHeroSkillUpdated(data.Data.Key, data.Data.NewValue, data.Data.OldValue); }
    };

    // The message type is fully qualified because GameApi has its own HeroDetained property;
    // HeroDispatched below has the same clash.
    CALTAVIA.Network.Messages.HeroDetained.OnEvent += (data) => {
      Hero.DetainedSince = data.Data.Start;
      Hero.DetainedUntil = data.Data.End;
      // A new detention starts with no speedup applied.
      Hero.DetainedSpeedup = 0;
      if (OnApiPropertyChanged != null) { OnApiPropertyChanged(ApiPropertyType.hero); }
      if (OnHeroDetentionUpdated != null) { OnHeroDetentionUpdated(Hero.DetainedSince, Hero.DetainedUntil); }
      // The end time is passed both as the job's first argument and as the job data that the
      // scheduler callback compares.
      HeroDetentionOverScheduler.AddJob(Hero.DetainedUntil, Hero.DetainedUntil);
    };

    CALTAVIA.Network.Messages.HeroDispatched.OnEvent += (data) => {
      if (Hero.Dispatched != data.Data.NewValue) {
        Hero.Dispatched = data.Data.NewValue;
        if (OnHeroDispatchedUpdated != null) { OnHeroDispatchedUpdated(HeroDispatched, Hero.Dispatched); }
      }
    };

    HeroPropertyChanged.OnEvent += (data) => {
      // Only Wanted and DetainedUntil are handled, and any other property is ignored.
      switch (data.Data.Property) {
      case HeroPropertyChanged.HeroPropertyType.Wanted:
        float old = Hero.Wanted;
        int oldPoints = Hero._WantedPoints;
        // For Wanted, NewValue holds the wanted level and LongValue the point count.
        Hero.Wanted = (float)data.Data.NewValue;
        Hero._WantedPoints = (int)data.Data.LongValue;
        if (OnHeroWantedUpdated != null) { OnHeroWantedUpdated(Hero.Wanted, old); }
        break;

      case HeroPropertyChanged.HeroPropertyType.DetainedUntil:
        Hero.DetainedUntil = (long)data.Data.NewValue;
        // For DetainedUntil, OldValue carries the speedup amount, not the previous end time.
        Hero.DetainedSpeedup = (long)data.Data.OldValue;
        if (OnApiPropertyChanged != null) { OnApiPropertyChanged(ApiPropertyType.hero); }
        if (OnHeroDetentionUpdated != null) { OnHeroDetentionUpdated(Hero.DetainedSince, Hero.DetainedUntil); }
        // Schedules a new job for the changed end time. The job for the earlier end time stays
        // queued but fails the equality check when it fires.
        HeroDetentionOverScheduler.AddJob(Hero.DetainedUntil, Hero.DetainedUntil);
        break;
      }
    };

    HeroNameChanged.OnEvent += (data) => {
      if (Hero.Name != data.Data.NewValue) {
        Hero.Name = data.Data.NewValue;
        if (OnHeroNameUpdated != null) { OnHeroNameUpdated(Hero.Name, data.Data.OldValue); }
      }
    };

    HeroPortraitChanged.OnEvent += (data) => {
      if (Hero.Portrait != data.Data.NewValue) {
        Hero.Portrait = data.Data.NewValue;
        if (OnHeroPortraitUpdated != null) { OnHeroPortraitUpdated(Hero.Portrait, data.Data.OldValue); }
      }
    };

    MostWantedList.OnEvent += (data) => {
      if (OnMostWantedList != null) { OnMostWantedList(data.Data.Entries, data.Data.Coequal); }
    };
  }

  /// <summary>
  /// The scheduler only exists after StartFeatureHero, so the null check lets this run earlier
  /// without error.
  /// </summary>
  private void UpdateFeatureHero() {
    if (HeroDetentionOverScheduler != null)
      HeroDetentionOverScheduler.ProcessJobs();
  }
  #endregion

  #region highscore
  public event PersonalHighScoreHandler OnPersonalHighScore;

  public HighScoreData GetHighScore(HighScoreType type, string region) {
    HighScoreData data = null;
    // The key joins the type's string form with the region. Each type and region pair maps to one
    // cached HighScoreData, and the same instance is returned on every later call.
    string key = type + region;
    if (!_HighScores.TryGetValue(key, out data)) {
      data = new HighScoreData(type, region, this);
      _HighScores[key] = data;
    }

    return data;
  }

  public GetPersonalHighScore GetPersonalHighScore() {
    return Client.Send(new GetPersonalHighScore());
  }

  private void StartFeatureHighScores() {
    _HighScores = new Dictionary<string, HighScoreData>();

    // highscore
    HighscoreRealtime.OnEvent += (data) => {
      // A realtime update for a pair nobody has asked for yet still creates and caches its entry.
      GetHighScore(data.Data.Type, data.Data.Region).Update(data.Data);
    };

    HighscorePersonal.OnEvent += (data) => {
      if (OnPersonalHighScore != null) {

        // Rows are only converted when someone listens. Each row is a positional object array:
        // player id, position, power, player name, alliance id, alliance name. Convert accepts
        // whatever numeric type the deserializer produced.
        HighScoreRecord[] list = new HighScoreRecord[data.Data.Data.Length];
        int i = 0;
        foreach (object[] values in data.Data.Data) {
          list[i] = new HighScoreRecord {
            PlayerId = Convert.ToInt64(values[0]),
            Position = Convert.ToInt32(values[1]),
            Power = Convert.ToInt64(values[2]),
            PlayerName = (string)values[3],
            AllianceId = Convert.ToInt64(values[4]),
            AllianceName = (string)values[5],
          };
          i++;
        }
        OnPersonalHighScore(data.Data.Region, list);
      }
    };
  }
  #endregion

  #region hospital
  /// <summary>
  /// Recovery takes no time for Tier1, and 5%, 10% or 15% of build time for Tier2 to Tier4. The
  /// percentage is rounded half away from zero, so Tier2 with 30 build seconds gives 1.5, which
  /// becomes 2. Any other tier keeps the full build time.
  /// </summary>
  public int GetUnitRecoverySeconds(int buildSeconds, UnitTier unitTier) {
    double seconds = (double)buildSeconds;

    switch (unitTier) {
    case UnitTier.Tier1: seconds = 0; break;
    case UnitTier.Tier2: seconds = Math.Round((double)(buildSeconds * 0.05F), MidpointRounding.AwayFromZero); break;
    case UnitTier.Tier3: seconds = Math.Round((double)(buildSeconds * 0.1F), MidpointRounding.AwayFromZero); break;
    case UnitTier.Tier4: seconds = Math.Round((double)(buildSeconds * 0.15F), MidpointRounding.AwayFromZero); break;
    }

    return (int)seconds;
  }

  public bool IsAnybodyInjured {
    // Reports no injuries until player status has been received.
    get { return _PlayerStatus != null && _PlayerStatus.InjuredCount > 0; }
  }

  public int InjuredCount {
    get { return _PlayerStatus != null ? _PlayerStatus.InjuredCount : 0; }
  }

  public RecoverUnits RecoverUnits(Dictionary<string, int> units, bool instantly = false) {
    return Client.Send(new RecoverUnits(units, instantly));
  }

  public GetInjuredUnits GetInjuredUnits() {
    return Client.Send(new GetInjuredUnits());
  }

  public event InjuredUnitsHandler OnInjuredUnits;

  public event AnybodyInjuredHandler OnAnybodyInjured;

  private void StartFeatureHospital() {
    InjuredUnits.OnEvent += (data) => {
      if (OnInjuredUnits != null) { OnInjuredUnits(data.Data.Units, data.Data.Recovering); }
    };

    InjuredUnitsCount.OnEvent += (data) => {
      // The flag is read before and after the count changes, so OnAnybodyInjured fires only when
      // the count crosses between zero and non-zero.
      bool injured = IsAnybodyInjured;
      _PlayerStatus.InjuredCount = data.Data.NewValue;
      bool newinjured = IsAnybodyInjured;
      if (newinjured != injured && OnAnybodyInjured != null) { OnAnybodyInjured(newinjured); }
      if (OnInjuredUnits != null) { GetInjuredUnits(); } // refresh injured if some observes injured lists
    };
  }
  #endregion

  #region incoming
  public event IncomingTroopsDetailsHandler OnIncomingTroopsDetails;

  public IncomingCollisionsData IncomingCollisions { get; private set; }

  public GetIncomingTroopsDetails GetIncomingTroopsDetails(string id) {
    return Client.Send(new GetIncomingTroopsDetails(id));
  }

  public RecallCollidingTroops RecallCollidingTroops(string troopsId) {
    return Client.Send(new RecallCollidingTroops(troopsId));
  }

  private void StartFeatureIncoming() {
    IncomingCollisions = new IncomingCollisionsData(this);
    // Collision data is cleared on every re-login so entries from the previous session do not
    // remain.
    OnReLogin += () => { IncomingCollisions.Reset(); };

    // detailed information
    IncomingTroopsDetails.OnEvent += (data) => {
      if (OnIncomingTroopsDetails != null) { OnIncomingTroopsDetails(data); }
    };
  }
  #endregion

  #region junkyards
  public Junkyard[] Junkyards { get; private set; }
  #endregion
}
