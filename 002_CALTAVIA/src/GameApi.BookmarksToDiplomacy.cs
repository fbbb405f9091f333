/*
 * Keeps client-side copies of the player's bookmarks, boosts, buildings, casino state, dialogs and
 * alliance diplomacy in step with server messages, and wraps the matching requests. Each
 * StartFeature method subscribes anonymous handlers to static network message events and to the
 * API's own events such as login, teleport and relogin. Each handler changes a shared collection
 * or property, then raises the API event so listeners can react. StartFeatureBookmarks,
 * StartFeatureBoosts and StartFeatureBuildings create the collections their handlers use, so they
 * have to run before those messages are handled. Request methods pass a new request to Client.Send
 * and return it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;

/// <summary>
/// An API for the Game.
/// </summary>
public partial class GameApi : MonoBehaviour
{
  #region Bookmarks

  /// <summary>
  /// The value -1 differs from anything TrimBookmarks can compute, which is 0 or a positive expiry,
  /// so the first trim always records its result and schedules a job.
  /// </summary>
  void StartFeatureBookmarks()
  {
    NextBookmarkCheck = -1;
    Bookmarks = new Dictionary<long, PlayerBookmark>();

    // A bookmark with an Id already in the dictionary replaces the cached one. Any bookmark with
    // an expiry (E > 0) triggers TrimBookmarks at once, which drops bookmarks that have already
    // expired and schedules the next check.
    BookmarksAdded.OnEvent += delegate(BookmarksAdded data)
    {
      foreach (var bookmark in data.Data.Bookmarks)
      {
        Bookmarks[bookmark.Id] = bookmark;

        if (OnBookmarkAdded != null)
          OnBookmarkAdded(bookmark);
        
        if (bookmark.E > 0)
          TrimBookmarks();
      }
    };

    // OnBookmarkRemoved is raised only for Ids that were actually cached; unknown Ids are ignored.
    // Listeners receive the bookmark object from the message, not the cached instance.
    BookmarksRemoved.OnEvent += delegate (BookmarksRemoved data)
    {
      foreach (var bookmark in data.Data.Bookmarks)
      {
        if (Bookmarks.Remove(bookmark.Id))
        {
          if (OnBookmarkRemoved != null)
            OnBookmarkRemoved(bookmark);
        }
      }
    };

    // Only status 1 refreshes the story bookmark; every other status is ignored.
    OnTeleportStatus += delegate(int status, TeleportStatus data)
    {
      if (status == 1)
        CheckPveBookmarks();
    };

    OnLoginStatus += delegate (bool loggedIn)
    { 
      if(loggedIn)
        CheckPveBookmarks();
    };

    OnStoryProgress += delegate(string id)
    {
      CheckPveBookmarks();
    };

    // A goal bookmark is created only when a goal first appears (oldValue null), so later updates
    // to the goal do not move it. Its _id is -100 minus the goal Id, so goal 5 gives -105. For any
    // goal Id of zero or more, this keeps it apart from the -1 used by the story bookmark.
    OnEndgameGoalUpdated += delegate (EndgameGoal newValue, EndgameGoal oldValue)
    {
      if (oldValue == null)
      {
        var bookmark = new PlayerBookmark()
        {
          _id = -100 - newValue.Id,
          Name = GarnetecLocalization.GetFormattedValue("endgame.goal." + newValue.Key),
          Type = PlayerBookmark.BookmarkType.GOAL,
          X = newValue.X,
          Y = newValue.Y
        };

        Bookmarks[bookmark.Id] = bookmark;

        if (OnBookmarkAdded != null)
          OnBookmarkAdded(bookmark);
      }
    };

    // This handles the reply to FindClosestPveResource sent by CheckPveBookmarks, and the reply is
    // ignored once the story bookmark has been dropped. X == -1 marks the placeholder that was
    // never added. A placed bookmark is removed first, so listeners can clear its marker at the
    // old coordinates before it is re-added at the new ones. The same object is reused, so a
    // listener that kept the removed reference sees the new X and Y.
    ClosestPveResource.OnEvent += delegate(ClosestPveResource data)
    {
      if(PveBookmark != null)
      {
        if(PveBookmark.X != -1)
        {
          if(Bookmarks.Remove(PveBookmark.Id))
          {
            if (OnBookmarkRemoved != null)
              OnBookmarkRemoved(PveBookmark);
          }
        }
      
        PveBookmark.X = data.Data.X;
        PveBookmark.Y = data.Data.Y;

        Bookmarks[PveBookmark.Id] = PveBookmark;

        if (OnBookmarkAdded != null)
          OnBookmarkAdded(PveBookmark);
      }
    };

    // Clearing also drops the goal and story entries. The PveBookmark field keeps its object, so
    // the next resource reply adds it back. Its X is no longer -1, but Remove returns false, so no
    // removal event is raised.
    OnReLogin += delegate ()
    {
      Bookmarks.Clear();
    };
  }

  /// <summary>
  /// This is a linear scan that returns the first match in dictionary order, or null. If several
  /// bookmarks share the coordinates, which one is returned is not defined.
  /// </summary>
  public PlayerBookmark GetBookmarkByCoords(int x, int y)
  {
    foreach(KeyValuePair<long,PlayerBookmark> pair in Bookmarks)
    {
      if (pair.Value.X == x && pair.Value.Y == y)
        return pair.Value;
    }

    return null;
  }

  /// <summary>
  /// When the story length has been reached, the story bookmark is removed and the field is set to
  /// null. If the field is already null, nothing happens. Before that point, a placeholder at (-1,
  /// -1) is created if needed but not added to Bookmarks. The server is then asked for the closest
  /// resource, and the ClosestPveResource handler places the bookmark.
  /// </summary>
  public void CheckPveBookmarks()
  {
    if(Story.Count >= Config.STORY_LENGTH && PveBookmark != null)
    {
      if(Bookmarks.Remove(PveBookmark.Id) && OnBookmarkRemoved != null)
        OnBookmarkRemoved(PveBookmark);

      PveBookmark = null;
    }
    else
    {
      if (Story.Count < Config.STORY_LENGTH)
      {
        if (PveBookmark == null)
        {
          PveBookmark = new PlayerBookmark()
          {
            _id = -1,
            Name = GarnetecLocalization.GetFormattedValue("ui.bookmarks.pve_label"),
            Type = PlayerBookmark.BookmarkType.STORY,
            X = -1,
            Y = -1
          };
        }

        Client.Send(new FindClosestPveResource());
      }
    }
  }

  public void TrimBookmarks()
  {
    DisableLogging.Logger.Log("TrimBookmarks." + NextBookmarkCheck);

    // nextTime ends as the earliest expiry still in the future, or 0 when no expiring bookmark
    // remains.
    long nextTime = 0;
    long now = GetServerTime();

    // Expired bookmarks are collected first and removed afterwards, because removing entries from
    // a Dictionary while enumerating its Values throws.
    List<PlayerBookmark> toRemove = new List<PlayerBookmark>();

    foreach (var bookmark in Bookmarks.Values)
    {
      if (bookmark.E > 0)
      {
        // An expiry equal to now counts as expired. Example: with now 1000 and expiries 900, 1500
        // and 1200, the bookmark at 900 is removed and nextTime becomes 1200.
        if (bookmark.E <= now)
          toRemove.Add(bookmark);
        else
          nextTime = nextTime != 0 ? Math.Min(nextTime, bookmark.E) : bookmark.E;
      }
    }

    foreach (var bookmark in toRemove)
    {
      Bookmarks.Remove(bookmark.Id);

      if (OnBookmarkRemoved != null)
        OnBookmarkRemoved(bookmark);
    }

    // add new timeout if required
    if(nextTime != NextBookmarkCheck)
    {
      // A job is scheduled only when the target time has changed, so repeated trims for the same
      // earliest expiry do not queue duplicate jobs.
      NextBookmarkCheck = nextTime;
      Scheduler.AddJob(NextBookmarkCheck, TrimBookmarks);
    }
  }

  #endregion


  #region Boosts

  public event BoostHandler OnBoostAdded;

  /// <summary>
  /// Current list of Boosts that are yet not expired.
  /// </summary>
  public IEnumerable<PlayerBoost> Boosts
  {
    // This is a lazy iterator that rereads the server time for each boost on every enumeration.
    // Expired boosts stay in _Boosts until a BoostRemoved message arrives; they are only filtered
    // out here.
    get
    {
      foreach (var boost in _Boosts)
      {
        if (boost.End > GetServerTime())
          yield return boost;
      }
    }
  }

  /// <summary>
  /// A new list is built on each access, in the order the boosts were added to _Boosts. That order
  /// defines the slot numbers used by LegendAtSlot and LegendSlotByBoost.
  /// </summary>
  public List<PlayerBoost> ActiveLegends
  {
    get
    {
      var now = GetServerTime();
      var list = new List<PlayerBoost>();

      foreach (var boost in _Boosts)
      {
        if (boost.End > now)
          if(boost.IsLegend)
            list.Add(boost);
      }

      return list;
    }  
  }

  /// <summary>
  /// Uses the same filter as ActiveLegends, returning only the keys, in the same slot order.
  /// </summary>
  public string[] ActiveLegendsStringList
  {
    get
    {
      var now = GetServerTime();
      var list = new List<string>();

      foreach (var boost in _Boosts)
      {
        if (boost.End > now)
          if (boost.IsLegend)
            list.Add(boost.Key);
      }

      return list.ToArray();
    }
  }

  /// <summary>
  /// ActiveLegends builds a new list on every access, so this reads the getter twice. A slot
  /// outside the range, negative or too high, gives null.
  /// </summary>
  public PlayerBoost LegendAtSlot(int position)
  {
    if (position >= 0 && ActiveLegends.Count > position)
      return ActiveLegends[position];

    return null;
  }

  /// <summary>
  /// The match is by Id rather than by reference, so a different instance of the same boost still
  /// finds its slot. It returns -1 when the boost is not an active legend.
  /// </summary>
  public int LegendSlotByBoost(PlayerBoost boost)
  {
    int count = 0;
    foreach(var b in ActiveLegends)
    {
      if (b.Id == boost.Id)
        return count;

      ++count;
    }

    return -1;
  }

  public DiscardBoost DiscardBoost(int boostId)
  {
    return Client.Send(new DiscardBoost(boostId));
  }

  void StartFeatureBoosts()
  {
    // The list is in the order messages arrived, which is the order legend slots follow.
    _Boosts = new List<PlayerBoost>();

    BoostAdded.OnEvent += delegate(BoostAdded data)
    {
      _Boosts.Add(data.Data);

      if (OnApiPropertyChanged != null)
        OnApiPropertyChanged(ApiPropertyType.boost);

      if (OnBoostAdded != null)
        OnBoostAdded(data.Data);
    };

    // Only End and Dispatched are copied onto the cached object, and boosts whose Id is not cached
    // are ignored. OnBoostUpdated receives the cached instance.
    BoostUpdated.OnEvent += delegate(BoostUpdated data)
    {
      var boost = _Boosts.Find(obj => obj.Id == data.Data.Id);
      
      if(boost != null)
      {
        boost.End = data.Data.End;
        boost.Dispatched = data.Data.Dispatched;

        if (OnApiPropertyChanged != null)
          OnApiPropertyChanged(ApiPropertyType.boost);

        if (OnBoostUpdated != null)
          OnBoostUpdated(boost);
      }
    };

    BoostRemoved.OnEvent += delegate(BoostRemoved data)
    {
      // The lookup is by Id, so the cached instance is removed and passed to listeners, not the
      // one from the message.
      var boost = _Boosts.Find(obj => obj.Id == data.Data.Id);
      
      if(boost != null)
      {
        _Boosts.Remove(boost);

        if (OnApiPropertyChanged != null)
          OnApiPropertyChanged(ApiPropertyType.boost);

        if (OnBoostRemoved != null)
          OnBoostRemoved(boost);
      }
    };
  }
  #endregion


  #region Buildings

  /// <summary>
  /// This exposes the live dictionary, so changes made through it affect the cached state directly.
  /// </summary>
  public Dictionary<long, PlayerBuilding> Buildings { get { return _Buildings; } }

  /// <summary>
  /// Returns a new instance of the building so it can tween.
  /// </summary>
  public BuildingInstance GetBuildingAtSlotId(int slotId)
  {
    // Returns the first building in the given slot, wrapped in a new BuildingInstance on each
    // call.
    foreach (PlayerBuilding building in Buildings.Values)
    {
      if (building.Slot == slotId)
        return new BuildingInstance(building);
    }
    return null;
  }

  /// <summary>
  /// Returns a new instance of the building.
  /// </summary>
  public BuildingInstance GetBuildingById(long id)
  {
    PlayerBuilding building = null;

    if (Buildings.TryGetValue(id, out building))
      return new BuildingInstance(building);

    return null;
  }

  /// <summary>
  /// Returns the highest buildingId for a specific building, based on its
  /// current level.
  /// </summary>
  public long GetHighestBuildingIdByKey(string key)
  {
    // Both start at -1, so a building at level 0 is still found, and -1 is returned when no
    // building has the key. Because the comparison is strict, the first building seen at the top
    // level wins: with levels 2, 5 and 5, the first level-5 building is returned.
    long bldId = -1;
    long highestLvl = -1;

    //look for the building with the highest current lvl using the predefined key. we return
    //the id for the building
    foreach (KeyValuePair<long, PlayerBuilding> entry in Buildings)
    {
      if (entry.Value.Type == key)
      {
        if (entry.Value.Level > highestLvl)
        {
          highestLvl = entry.Value.Level;
          bldId = entry.Key;
        }
      }
    }

    return bldId;
  }

  /// <summary>
  /// Returns a new buildinginstance for a specific building, based on its
  /// current level.
  /// </summary>
  public BuildingInstance GetBuildingByKey(string key)
  {
    //a player can only have one building of one category at a time, so we break as soon
    //as we find such a building
    foreach (KeyValuePair<long, PlayerBuilding> entry in Buildings)
    {
      if (entry.Value.Type == key)
      {
        return new BuildingInstance(entry.Value);
      }
    }
    return null;
  }

  public int GetIntelligenceLevel()
  {
    return (int)Modifiers.GetModifier(ModifierType.intelligenceLevel);
  }

  public CreateBuilding CreateBuilding(int slotId, string buildingType,
    bool instantly)
  {
    return Client.Send(new CreateBuilding(slotId, buildingType, instantly));
  }

  public UpgradeBuilding UpgradeBuilding(long buildingId, bool instantly)
  {
    return Client.Send(new UpgradeBuilding(buildingId, instantly));
  }

  public RemoveBuilding RemoveBuilding(long buildingId,
      bool instantly = false, bool useCredits = false)
  {
    return Client.Send(new RemoveBuilding(buildingId, instantly, useCredits));
  }

  public event BuildingHandler OnBuildingCreated;

  void StartFeatureBuildings()
  {
    _Buildings = new Dictionary<long, PlayerBuilding>();

    // Relogin only marks the cache as stale instead of clearing it. The old buildings stay visible
    // until the next BuildingCreated clears them and starts the new list.
    OnReLogin += delegate()
    {
      _BuildingsDirty = true;
    };

    BuildingCreated.OnEvent += delegate (BuildingCreated data)
    {
      if (_BuildingsDirty)
      {
        _Buildings.Clear();
        _BuildingsDirty = false;
      }

      // Dictionary.Add throws on an Id that is already cached, so each building may arrive only
      // once per list.
      _Buildings.Add(data.Data.Id, data.Data);

      // dont invalidate backgrounds if all levels are 0,
      // this is the case when the core building is created
      if (OnApiPropertyChanged != null && data.Data.Level > 0 )
        OnApiPropertyChanged(ApiPropertyType.building);

      if (OnBuildingCreated != null)
        OnBuildingCreated(data.Data);
    };

    BuildingUpgraded.OnEvent += delegate (BuildingUpgraded data)
    {
      PlayerBuilding building;
      // TryGetValue leaves building null when the Id is missing, so upgrades for unknown buildings
      // are ignored. After an upgrade, the resource snapshot is rebuilt.
      _Buildings.TryGetValue(data.Data.Id, out building);

      if (building != null)
      {
        building.Level = data.Data.Level;

        if (OnApiPropertyChanged != null)
          OnApiPropertyChanged(ApiPropertyType.building);

        if (OnBuildingUpdated != null)
          OnBuildingUpdated(building);

        UpdateResourceSnapshot();
      }
    };

    VehicleRenamed.OnEvent += delegate (VehicleRenamed data)
    {
      PlayerBuilding building;
      // The vehicle Id is looked up in the building dictionary, and only the Name is changed.
      _Buildings.TryGetValue(data.Data.VehicleId, out building);

      if (building != null)
      {
        building.Name = data.Data.Name;

        if (OnBuildingUpdated != null)
          OnBuildingUpdated(building);
      }
    };

    DispatchedChange.OnEvent += delegate (DispatchedChange data)
    {
      PlayerBuilding building;
      _Buildings.TryGetValue(data.Data.Id, out building);

      if (building != null)
      {
        // The building's Dispatched value is set to the troops Id from the message.
        building.Dispatched = data.Data.TroopsId;

        if (OnBuildingUpdated != null)
          OnBuildingUpdated(building);
      }
    };

    BuildingRemoved.OnEvent += delegate (BuildingRemoved data)
    {
      PlayerBuilding building;
      _Buildings.TryGetValue(data.Data.Id, out building);

      // Removal raises both events with the cached instance and rebuilds the resource snapshot.
      if (building != null)
      {
        _Buildings.Remove(data.Data.Id);

        if (OnApiPropertyChanged != null)
          OnApiPropertyChanged(ApiPropertyType.building);

        if (OnBuildingRemoved != null)
          OnBuildingRemoved(building);

        UpdateResourceSnapshot();
      }
    };
  }
  #endregion


  #region Casino

  /// <summary>
  /// Timestamp from serv, when next free casino check is allowed in regular.
  /// </summary>
  public long NextFreeSpin { get; private set; }

  /// <summary>
  /// Timestamp from serv, when next free casino check is allowed in high stake's.
  /// </summary>
  public long NextFreeSpinHighStakes { get; private set; }

  /// <summary>
  /// Information if the high stakes are unlocked.
  /// </summary>
  public bool HighStakesUnlocked { get; private set; }

  /// <summary>
  /// Returns seconds until a free casino spin is available.
  /// </summary>
  public int NextFreeSpinSeconds
  {
    get
    {
      var now = GetServerTime();
      // The timestamps are in milliseconds. A 2500 ms gap gives 2.5, which rounds away from zero
      // to 3. A time already past, such as -400 ms, is clamped to 0.
      return Math.Max(0, (int)Math.Round((NextFreeSpin - now)/1000.0, MidpointRounding.AwayFromZero));
    }
  }

  /// <summary>
  /// Returns seconds until a free high stakes casino spin is available.
  /// </summary>
  public int NextFreeSpinHighStakesSeconds
  {
    get
    {
      var now = GetServerTime();
      return Math.Max(0, (int)Math.Round((NextFreeSpinHighStakes - now) / 1000.0, MidpointRounding.AwayFromZero));
    }
  }

  /// <summary>
  /// Indicates which casino box is currently held in custody, null for none.
  /// </summary>
  public CALTAVIA.Network.Objects.CasinoBox CasinoBox { get; private set; }

  /// <summary>
  /// Called when the time of the next free spin changed.
  /// </summary>
  public event NextFreeSpinHandler OnNextFreeSpinUpdated;

  /// <summary>
  /// Called when a player did win a casino box. Null when the box was opened.
  /// </summary>
  public event CasinoBoxHandler OnCasinoBoxUpdated;

  /// <summary>
  /// Called when a player got the result of opening a casino box
  /// </summary>
  public event CasinoRewardsHandler OnCasinoRewards;

  void StartFeatureCasino()
  {
    // Only the next-spin time for the message's stake level is updated, and its event fires only
    // when the value changed. The box itself is always replaced and announced.
    CALTAVIA.Network.Messages.CasinoBox.OnEvent += delegate(CALTAVIA.Network.Messages.CasinoBox data)
    {
      if (data.Data.HighStakes && NextFreeSpinHighStakes != data.Data.NextFreeSpin)
      {
        NextFreeSpinHighStakes = data.Data.NextFreeSpin;
        if(OnNextFreeSpinUpdated != null)
          OnNextFreeSpinUpdated(NextFreeSpinHighStakes, true);
      }
      else if (!data.Data.HighStakes && NextFreeSpin != data.Data.NextFreeSpin)
      {
        NextFreeSpin = data.Data.NextFreeSpin;
        if (OnNextFreeSpinUpdated != null)
          OnNextFreeSpinUpdated(NextFreeSpin, false);
      }

      CasinoBox = new CALTAVIA.Network.Objects.CasinoBox() {
        Index = data.Data.Index,
        Type = data.Data.Type,
        Highstakes = data.Data.HighStakes
      };

      if(OnCasinoBoxUpdated != null)
        OnCasinoBoxUpdated(CasinoBox);
    };

    // For casinoItem, Args[0] is passed on as an int, Args[1] holds the next free spin, and an
    // optional Args[3] flags high stakes. With fewer than four args, the message counts as regular
    // stakes.
    CALTAVIA.Network.Messages.RewardsReceived.OnEvent += delegate(RewardsReceived data)
    {
      var eventData = data.Data;

      if(eventData.Type == "casinoItem")
      {
        var nextFreeSpin = Convert.ToInt64(eventData.Args[1]);
        var highStakes = eventData.Args.Length >= 4 && Convert.ToBoolean(eventData.Args[3]);

        if (highStakes && nextFreeSpin != NextFreeSpinHighStakes)
        {
          NextFreeSpinHighStakes = nextFreeSpin;
          if (OnNextFreeSpinUpdated != null)
            OnNextFreeSpinUpdated(NextFreeSpinHighStakes, true);
        }
        else if(!highStakes && nextFreeSpin != NextFreeSpin)
        {
          NextFreeSpin = nextFreeSpin;
          if (OnNextFreeSpinUpdated != null)
            OnNextFreeSpinUpdated(NextFreeSpin, false);
        }

        // Spin results are passed with -2 as the second value. Box openings below pass -1 first
        // and Args[0] second.
        if (OnCasinoRewards != null)
          OnCasinoRewards(Convert.ToInt32(eventData.Args[0]), -2, data.Data.Rewards);
      }
      else if(eventData.Type == "casinoBox")
      {
        // Opening a box clears the held box, and listeners get null.
        CasinoBox = null;

        if (OnCasinoBoxUpdated != null)
          OnCasinoBoxUpdated(null);

        if (OnCasinoRewards != null)
          OnCasinoRewards(-1, Convert.ToInt32(eventData.Args[0]), data.Data.Rewards);
      }
    };

    CasinoUnlocked.OnEvent += delegate(CasinoUnlocked data)
    {
      // This only ever sets the flag to true; nothing here locks high stakes again.
      HighStakesUnlocked = true;
    };

  }

  public PlayCasino PlayCasino(bool highStakes)
  {
    return Client.Send(new PlayCasino(highStakes));
  }

  public OpenCasinoBox OpenCasinoBox(int index)
  {
    return Client.Send(new OpenCasinoBox(index));
  }
  #endregion


  #region Messages

  /// <summary>
  /// Posts a message for chat.
  /// </summary>
  /// <param name="channelName">Channel name, use the AllianceMemberChannel property to send in current</param>
  /// <param name="message">Message, leave empty to refresh</param>
  /// <returns>Request instance</returns>
  public PostChatMessage PostChatMessage(string channelName, string message)
  {
    // The message is passed through the bad-word filter before sending, so the server receives the
    // filtered text.
    var request = Client.Send(new PostChatMessage(channelName, BadWordFilter.Filter(message)));

    request.watch().OnFinished += delegate (bool success)
    {
      // On failure, an Error message is built from the request's action and error key and executed
      // locally, just as a server error would be.
      if (!success)
      {
        new CALTAVIA.Network.Messages.Error()
        {
          Action = request.action,
          Key = request.Error
        }.Execute();
      }
    };

    return request;
  }

  public PostLocation PostLocation(string channelName, string json)
  {
    return Client.Send(new PostLocation(channelName, json));
  }

  public PostReport PostReport(string reportId, string channelName, string json)
  {
    return Client.Send(new PostReport(reportId, channelName, json));
  }

  /// <summary>
  /// Called when a chat message was received.
  /// </summary>
  public event ChatMessageHandler OnChatMessage;

  /// <summary>
  /// Called when a chat event is raised.
  /// </summary>
  public event ChatEventHandler OnChatEvent;

  /// <summary>
  /// Called when a member is joining or leaving a planet.
  /// </summary>
  public event ChatMemberHandler OnChatMember;

  void StartFeatureChat()
  {
    //Start to load BadWords
    BadWordFilter = new CALTAVIA.BadWordFilter();
    // Matched words are replaced with this string.
    BadWordFilter.Replacement = "###";
    TextAsset badWordText = Resources.Load<TextAsset>("badwords");
    // The text of the badwords resource is split on runs of line breaks, so blank lines and CRLF
    // endings produce no extra entries.
    foreach (string badWord in Regex.Split(badWordText.text, "[\\n\\r]+"))
    {
      if (badWord.Length > 0)
        BadWordFilter.Add(badWord.Trim());
    }

    CALTAVIA.Network.Messages.ChatMessage.OnEvent += delegate(CALTAVIA.Network.Messages.ChatMessage data)
    {
      // Only chat messages are dropped for blacklisted members. Chat events, joins and leaves
      // below are passed on unfiltered.
      if (!IsBlacklisted(data.Data.Member.Id))
      {
        if(OnChatMessage != null)
          OnChatMessage(data.Data.Channel, data.Data.Member, data.Data.Message, data.Data.Time);
      }
    };

    ChatEvent.OnEvent += delegate(ChatEvent data)
    {
      if (OnChatEvent != null)
        OnChatEvent(data.Data.Channel, data.Data.Event, data.Data.Values, data.Data.Time);
    };

    ChatChannelJoined.OnEvent += delegate (ChatChannelJoined data)
    {
      if (OnChatMember != null)
        OnChatMember(data.Data.Channel, data.Data.Member, true, data.Data.Time);
    };

    ChatChannelLeft.OnEvent += delegate (ChatChannelLeft data)
    {
      if (OnChatMember != null)
        OnChatMember(data.Data.Channel, data.Data.Member, false, data.Data.Time);
    };
  }
  #endregion

  #region Dialogs

  public HashSet<string> Dialogs { get; private set; }

  public bool IsDialogAcknowledged(string key)
  {
    return Dialogs.Contains(key);
  }

  public AcknowledgeDialog AcknowledgeDialog(string key, bool delete = false)
  {
    return Client.Send(new AcknowledgeDialog(key, delete));
  }

  /// <summary>
  /// Called when a dialog is changed.
  /// </summary>
  public event DialogChangeHandler OnDialogChanged;

  void StartFeatureDialogs()
  {
    DialogChanged.OnEvent += delegate (DialogChanged data)
    {
      // The event fires only when the set actually changed. Deleting a key that is absent, or
      // adding one that is already present, raises nothing.
      if ((data.Data.Deleted && Dialogs.Remove(data.Data.Key)) ||
              (!data.Data.Deleted && Dialogs.Add(data.Data.Key)))
      {
        if (OnDialogChanged != null)
          OnDialogChanged(data.Data.Key, data.Data.Deleted);
      }
    };
  }
  #endregion

  #region Diplomacy

  public long[] FriendAllianceIds { get; private set; }
  public long[] FoeAllianceIds { get; private set; }

  public DiplomacyStatusType GetDiplomacyStatus(long allianceId)
  {
    // Array.IndexOf is a linear search. The friend list is checked first, so an Id that appears in
    // both lists counts as a friend.
    if (Array.IndexOf(FriendAllianceIds, allianceId) >= 0)
      return DiplomacyStatusType.FRIEND;
    else if (Array.IndexOf(FoeAllianceIds, allianceId) >= 0)
      return DiplomacyStatusType.FOE;
    else 
      return DiplomacyStatusType.NONE;
  }

  public string GetDiplomacyStatusEmoji(long allianceId)
  {
    // Alliances with no status get an empty string, so FormatNameWithDiplomacyStatus returns the
    // name unchanged.
    if (Array.IndexOf(FriendAllianceIds, allianceId) >= 0)
      return FFEmojiBase.EMOJI_WHITE_DOVE;
    else if (Array.IndexOf(FoeAllianceIds, allianceId) >= 0)
      return FFEmojiBase.EMOJI_CROSSED_SWORDS;
    else
      return string.Empty;
  }

  public string FormatNameWithDiplomacyStatus(string name, long allianceId)
  {
    // The emoji is appended directly with no separator.
    return (name + GetDiplomacyStatusEmoji(allianceId));
  }

  public event DiplomacyUpdateHandler OnDiplomacyUpdated;

  #endregion
}
