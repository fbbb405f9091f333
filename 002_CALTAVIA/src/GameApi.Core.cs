/*
 * A Unity singleton that sends the game's network requests and keeps the local player state in
 * step with messages pushed by the server. Awake admits one instance; Start registers the message
 * handlers, and the Login message fills the player state while LoginComplete starts a coroutine
 * that republishes resource values every 20 seconds. After connecting, a ping/pong loop fills a
 * TimeSampler, which sets ServerTimeOffsetMillis. GetServerTime adds that offset to local time,
 * and ComputeMoney and ComputeResource use it to project values forward from the last server-saved
 * amounts. Update checks modifiers, updates the hero, then runs scheduled jobs once per frame.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Requests;
using CALTAVIA.Network.Messages;
using Signup = CALTAVIA.Network.Requests.Signup;
using Ping = CALTAVIA.Network.Requests.Ping;

using GameAnalyticsSDK;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using DisableLogging;



public partial class GameApi : MonoBehaviour {
	/// <summary>
	/// Resource rates are per hour, so elapsed milliseconds are divided by this to get hours; for
	/// example 1,800,000 ms gives 0.5 hours.
	/// </summary>
	const double MILLISECS_PER_HOUR = 60.0 * 60 * 1000;

	/// <summary>
	/// "xx" is the unknown-country code that Signup also uses as its default, so it skips the
	/// lookup.
	/// </summary>
	public string RegionName {
		get {
			string name = null;

			if (Region != null && Region != "xx") {
				ClientPlatform.NativeCountryNames.TryGetValue (Region, out name);
			}

			// Falls back to the localized "region.unknown" text when Region is null, is "xx", or
			// has no entry in the name table.
			return name ?? GarnetecLocalization.GetFormattedValue ("region.unknown");
		}
	}


	/// <summary>
	/// Republishes the snapshot every 20 seconds while the status stays LOGIN, and exits on the
	/// first check after the status changes; the LoginComplete handler starts it.
	/// </summary>
	private IEnumerator _MakeResourceSnapshot()
	{
		while (_ConnectionStatus == ConnectionStatusType.LOGIN) {
			UpdateResourceSnapshot ();
			yield return new WaitForSeconds (20);
		}
	}

	// === METHODS ===

	public ClientEvent ClientEvent(string key,params KeyValuePair<string, string>[] values) {
		return Client.Send<ClientEvent>(new ClientEvent (key,values));
	}

	public Signup Signup (string username, string country = "xx") {
		// A plain signup sends token type NONE, no token value and noCreate false.
		return Client.Send<Signup> (new Signup (username, country, CALTAVIA.Network.Requests.Signup.SignupTokenType.NONE, null, false, API_VERSION));
	}
		
	public Signup SignupWithToken(string username, string country, Signup.SignupTokenType tokenType, string tokenValue, bool noCreate) {
		return Client.Send<Signup>(new Signup (username, country, tokenType, tokenValue, noCreate, API_VERSION));
	}

	public CALTAVIA.Network.Requests.Login Login(string token, string locale = "en") {
		// A null token reuses RecentCredentials from the previous login, which lets a reconnect
		// log in again without the caller holding the token.
		if (token != null)
			RecentCredentials = token;

		long lastWorld = 0;
		// Unless the stored "adminLogin" flag equals 1, the last world is read from
		// "last_player_id" (default "0"), the key name the Login message handler writes the user
		// id under; Convert.ToInt64 throws if the stored text isn't numeric.
		if (ClientPlatform.StorageGet("adminLogin", -1) != 1)
			lastWorld = System.Convert.ToInt64(ClientPlatform.StorageGetString("last_player_id", "0"));

		CALTAVIA.Network.Requests.Login loginRequest = Client.Send<CALTAVIA.Network.Requests.Login>(new CALTAVIA.Network.Requests.Login (RecentCredentials, API_VERSION, locale, lastWorld));
		loginRequest.watch ();
		loginRequest.OnFinished += (success) => {
			// A "redirect_world" error makes the client reconnect to the Host and Port given in
			// ErrorDetails, with Port parsed by Convert.ToInt32; any other outcome is left to the
			// caller's own OnFinished handlers.
			if(loginRequest.Error == "redirect_world") {
				Client.ReconnectTo(loginRequest.ErrorDetails["Host"], System.Convert.ToInt32(loginRequest.ErrorDetails["Port"]));
				return;
			}
		};
		return loginRequest;
	}

	public RegisterServerNotifications RegisterServerNotifications (string type, string deviceId, bool disabled = false, bool muteOperations = false) {
		return Client.Send<RegisterServerNotifications> (new RegisterServerNotifications (type, deviceId, disabled, muteOperations));
	}
	
	public GetPlayerInfo GetPlayerInfo (long id) {
		return Client.Send<GetPlayerInfo> (new GetPlayerInfo (id));
	}

	public RenamePlayer RenamePlayer (string name, bool useCredits = false) {
		return Client.Send<RenamePlayer> (new RenamePlayer (name, useCredits));
	}

	public HireUnits HireUnits(string unitKey, int unitCount, bool instantly) {
		return Client.Send<HireUnits>(new HireUnits(unitKey, unitCount, instantly));
	}

	public FireUnits FireUnits(string unitKey, int unitCount) {
		return Client.Send<FireUnits>(new FireUnits(unitKey, unitCount));
	}

	public UseItem UseItem (string itemKey, int count = 1) {
		return Client.Send<UseItem>(new UseItem (itemKey, count));
	}

	public SubscribeAreas SubscribeAreas (string[] keyz, bool confirm = true) {
		return Client.Send<SubscribeAreas>(new SubscribeAreas (keyz, confirm));
	}

	public BuySoldiers BuySoldiers() {
		return Client.Send<BuySoldiers> (new BuySoldiers ());
	}


    public CALTAVIA.Network.Requests.SetAdmin SetAdmin(bool enabled) {
        return Client.Send<CALTAVIA.Network.Requests.SetAdmin>(new CALTAVIA.Network.Requests.SetAdmin (enabled));
    }

    public CALTAVIA.Network.Requests.AdminSetItem AdminSetItem(string itemKey,int itemQty) {
        return Client.Send<CALTAVIA.Network.Requests.AdminSetItem>(new CALTAVIA.Network.Requests.AdminSetItem (itemKey, itemQty));
    }
    


	/// <summary>
	/// Copies the current ResourceType1..5 values into the shared ResourceSnapshot and passes that
	/// object to listeners; it runs from the 20-second coroutine and after each TYPE_1..TYPE_5
	/// ResourceChange.
	/// </summary>
	public void UpdateResourceSnapshot(){
		ResourceSnapshot.Type1 = ResourceType1;
		ResourceSnapshot.Type2 = ResourceType2;
		ResourceSnapshot.Type3 = ResourceType3;
		ResourceSnapshot.Type4 = ResourceType4;
		ResourceSnapshot.Type5 = ResourceType5;
		if (OnResourceSnapshot != null) {
			OnResourceSnapshot (ResourceSnapshot);
		}

	}
		
	
	public long Ping {
		get {
			// Returns -1 both while disconnected (the sampler is null) and before the first pong
			// has been sampled.
			if (TimeSampler != null && TimeSampler.SampleCount > 0) {
				return TimeSampler.Latency;
			} else {
				return -1;
			}
		}
	}
	
	public long GetServerTime()
	{
		return GetServerTime(DateTime.UtcNow);
	}

	public long GetServerTime(DateTime time) {
		// Server time is local Unix milliseconds plus the offset measured by ping sampling, which
		// is 0 until the first sample.
		return GetUnixTime(time) + ServerTimeOffsetMillis;
	}

	public static long GetUnixTime(DateTime time) {
		// Ticks divided by 10^7 gives seconds since year 1; EpochTicks is subtracted in those
		// seconds before scaling to milliseconds.
		return (long)((time.ToUniversalTime().Ticks / 10000000.0 - EpochTicks) * 1000);
	}

	public int ComputeMoney (PlayerStatus playerStatus) {
		long now = GetServerTime ();
		// Money grows by one unit per Config.MONEY_TICK of server time since MoneyTime and is
		// capped at Config.MONEY_MAX; with Money 10, 3000 ms elapsed and a 1000 ms tick, the
		// result is 13.
		return (int)Math.Min (playerStatus.Money + (now - playerStatus.MoneyTime) / Config.MONEY_TICK, Config.MONEY_MAX);
	}

	public ResourceInfo ComputeResourceInfo (ResourceType resourceType) {
		long ignoreValue = 0;
		long ignoreCapacity = 0;
		float ignoreRate = 0;
		float finalRate = 0;
		// An eight-slot breakdown. ComputeResource writes slot 6 (upkeep, TYPE_1 only) and slot 7
		// (summed building rate) itself and passes the array on to the modifier lookup; slots 1 to
		// 5 are read here as percentages of that building rate.
		double[] components = new double[8];

		ComputeResource (resourceType, out ignoreValue, out ignoreCapacity, out ignoreRate, components);

		finalRate = (float)components [7];
		
		// With a building rate of 200 and slot 1 at 10, ResearchRate is 20. Slot 5 counts in both
		// BoostRate and EndgameRate, and RateWithoutUpkeep adds the upkeep back onto the net rate.
		return new ResourceInfo () {
			Value = ignoreValue,
			Rate = ignoreRate,
			Capacity = ignoreCapacity,
			BaseRate = finalRate,
			ResearchRate = (float)(finalRate * components [1] / 100),
			HeroRate = (float)(finalRate * components [2] / 100),
			BoostRate = (float)(finalRate * (components [3] + components [4] + components [5]) / 100),
			EndgameRate = (float)(finalRate * components [5] / 100),
			Upkeep = (float)components [6],
			RateWithoutUpkeep = ignoreRate + (float)components [6]
		};
	}
	
	/// <summary>
	/// Projects one resource from its last server-saved amount and time up to the current server
	/// time. It integrates piecewise, so the rate can change wherever a bonus expires. Any type
	/// other than TYPE_1..TYPE_5 throws.
	/// </summary>
	public void ComputeResource (ResourceType resourceType, out long __value, out long __capacity, out float __rate, double[] components = null) {
		ModifierType capacityType, rateType, rateBonusType;
		double finalCapacity = 0;
		double finalRate = 0;
		double finalValue = 0;
		long lastSave = 0;
		
		long now = GetServerTime ();

		switch (resourceType) {
		case ResourceType.TYPE_1:
			capacityType = ModifierType.type1Capacity;
			rateType = ModifierType.type1Rate;
			rateBonusType = ModifierType.type_1_rateBonus; 
			finalValue = _PlayerStatus.Type1;
			lastSave = _PlayerStatus.Type1Time;
			break;
		case ResourceType.TYPE_2:
			capacityType = ModifierType.type2Capacity;
			rateType = ModifierType.type2Rate;
			rateBonusType = ModifierType.type_2_rateBonus; 
			finalValue = _PlayerStatus.Type2;
			lastSave = _PlayerStatus.Type2Time;
			break;
		case ResourceType.TYPE_3:
			capacityType = ModifierType.type3Capacity;
			rateType = ModifierType.type3Rate;
			rateBonusType = ModifierType.type_3_rateBonus; 
			finalValue = _PlayerStatus.Type3;
			lastSave = _PlayerStatus.Type3Time;
			break;
		case ResourceType.TYPE_4:
			capacityType = ModifierType.type4Capacity;
			rateType = ModifierType.type4Rate;
			rateBonusType = ModifierType.type_4_rateBonus; 
			finalValue = _PlayerStatus.Type4;
			lastSave = _PlayerStatus.Type4Time;
			break;
		case ResourceType.TYPE_5:
			capacityType = ModifierType.type5Capacity;
			rateType = ModifierType.type5Rate;
			rateBonusType = ModifierType.type_5_rateBonus; 
			finalValue = _PlayerStatus.Type5;
			lastSave = _PlayerStatus.Type5Time;
			break;
		default:
			throw new NotImplementedException (resourceType + " not supported");
		}

		// Capacity and base rate are the sums of the chosen modifiers over every building with
		// level above 0; Levels is zero-based, hence Level - 1.
		foreach(PlayerBuilding pb in _Buildings.Values) {
			if(pb.Level > 0) {
				BuildingDefinition bDef = GameMetaData.FindBuilding (pb.Type);
				BuildingDefinitionLevel bdl = bDef.Levels [pb.Level - 1];
				finalCapacity += bdl.GetModifierValue (capacityType);
				finalRate += bdl.GetModifierValue (rateType);
			}
		}


		// Segment ends: now, plus any hero detention end, VIP end or boost end that falls strictly
		// between the last save and now, because the bonus factor can change at those moments.
		List<long> waypoints = new List<long> {
			now
		};
			
		if (Hero.DetainedUntil > lastSave && Hero.DetainedUntil < now) {
			waypoints.Add(Hero.DetainedUntil);
		}
		if (_PlayerStatus.VipActive > lastSave && _PlayerStatus.VipActive < now) {
			waypoints.Add(_PlayerStatus.VipActive);
		}
		if (Boosts != null) {
			long mostRecentBoost = -1;
			foreach(PlayerBoost pb in Boosts) {
				if (pb.End > lastSave && pb.End < now) {
					if (mostRecentBoost == -1) {
						mostRecentBoost = pb.End;
					} else {
						mostRecentBoost = Math.Min(mostRecentBoost, pb.End);
					}
				}
				if (mostRecentBoost != -1) {
					waypoints.Add(mostRecentBoost);
				}
			}
		}
			
		// Sorting puts the segments in time order; now is always last because every other point
		// was kept only if it is below now.
		waypoints.Sort ();
			
		long lastTime = lastSave;
		double newRate = 0;
		foreach(long mostRecentTime in waypoints) {
			// Skips zero-length segments, which covers duplicate waypoints and a last save equal
			// to now.
			if (lastTime == mostRecentTime) 
				continue;


			// Each segment uses the bonus factor at its start time. TYPE_1 also pays upkeep, which
			// is recorded in components[6] when a breakdown was requested.
			newRate = finalRate * GetResourceRateBonusFactor(rateBonusType, lastTime, components);
			if (resourceType == ResourceType.TYPE_1) {
				if (components == null) {
					newRate -= GetUpkeep(lastTime);
				} else {
					newRate -= components[6] = GetUpkeep(lastTime);
				}
			}

			// Below capacity the value grows by hours times rate and is clamped to 0..capacity;
			// for example 500 with capacity 1000 at 120 per hour over 30 minutes becomes 560.
			if (finalValue < finalCapacity) {
				// do calculations
				finalValue = Math.Max(0, Math.Min(finalValue + (mostRecentTime - lastTime) / MILLISECS_PER_HOUR * newRate, finalCapacity));
			} else if (newRate < 0) {
				// At or above capacity only a negative rate changes the value, and there is no cap
				// clamp, so an amount above capacity drains from where it is.
				finalValue = Math.Max(0, finalValue + (mostRecentTime - lastTime) / MILLISECS_PER_HOUR * newRate);
			}
			lastTime = mostRecentTime;
		}

		// The returned rate is that of the final segment. If every segment was skipped, it stays
		// 0.
		__value = Convert.ToInt64 (finalValue);
		__capacity = Convert.ToInt64 (finalCapacity);
		__rate = (float)newRate;

		if (components != null) {
			// Slot 7 gets the summed building rate before any bonus or upkeep.
			components [7] = finalRate;
		}
	}
		
	
	public double GetUpkeep(long now) {
		// Upkeep is reduced by a percentage modifier; 100 upkeep with a 25 reduction gives 75.
		return _PlayerStatus.Upkeep * ((100 - Modifiers.GetModifier (ModifierType.upkeepReductionBonus)) / 100.0);
	}
	
	private double GetResourceRateBonusFactor(ModifierType type, long now, double[] components = null) {
		// Turns a percentage bonus into a multiplier: 20 gives 1.2 and 0 gives 1.0.
		return (100.0 + Modifiers.GetModifier (type, now, components))/100.0;
	}


	// === UNITY METHODS ===
	
	void Update () {
		// Modifiers are checked against server time before the hero update and the scheduled jobs
		// run in the same frame.
		Modifiers.Check (GetServerTime ());
        UpdateFeatureHero();
		Scheduler.ProcessJobs ();
	}
	
	
	void Awake () {
		// A second instance destroys its own GameObject and returns before touching Instance, so
		// the first instance stays registered.
		if(Instance != null) {
			DisableLogging.Logger.LogWarning ("GameApi.Instance != null");
			GameObject.Destroy (this.gameObject);
			return;
		}

		Instance = this;
		GetDevicePerformanceClass ();

	}

	void HandleAppsFlyer(string key, string val){
		AppsFlyer.trackEvent (key, val);
	}

	void GetDevicePerformanceClass ()
	{
        // Only iOS with a Metal graphics API is rated High; Android and every other platform get
        // Mid.
        if(Application.platform == RuntimePlatform.Android)
        {
            DeviceClass = PerformanceClass.Mid;
        } else if (Application.platform == RuntimePlatform.IPhonePlayer && SystemInfo.graphicsDeviceVersion.StartsWith("Metal"))
        {
            DeviceClass = PerformanceClass.High;
        } else
        {
            DeviceClass = PerformanceClass.Mid;
        }
	}

	void InitializeData () {
		// Gives the collections empty values before any login. The Login handler later replaces
		// these with the server's data.
		_Inventory = new Dictionary<string, int> ();
		_Units = new Dictionary<string, int> ();
		ResourceSnapshot = new ResourceSnapshotData ();
		Dialogs = new HashSet<string>();
	}
	
	void Start () {
		// The object survives scene loads; the scheduler's job type is Action, and it runs each
		// job by invoking it.
		GameObject.DontDestroyOnLoad (this.gameObject);
		Scheduler = new FFScheduler<Action>((a) => {
			a();
		});
		
		InitializeData ();
		Error.OnEvent += (Error data) => {
			DisableLogging.Logger.LogWarning ("serverError: " + data.Action + "," + data.Key);

		};

		OnAppsflyerEvent += HandleAppsFlyer;
				
		CALTAVIA.Network.Messages.Login.OnEvent += (CALTAVIA.Network.Messages.Login login) => {
			_UserId = login.Data.UserId;
			_PlayerName = login.Data.UserName;
			_PlayerStatus = login.Data.Status;
			_PlayerCity = login.Data.City;
			_Inventory = login.Data.Inventory;
			_Cooldowns = login.Data.Cooldowns;
			// A missing or invalid alliance is stored as null, so null means no alliance.
			_Alliance = (login.Data.Alliance==null || !login.Data.Alliance.Valid) ? null : login.Data.Alliance;
			_Units = login.Data.Units;
			_ConnectionStatus = ConnectionStatusType.LOGIN;
			Hero = login.Data.Hero;
			_Boosts = login.Data.Boosts;
			Dialogs = new HashSet<string>(login.Data.Dialogs);
			Story = new HashSet<string>(login.Data.Story);
			Region = login.Data.Region;
			PlayerPrefs.SetString("last_player_id", login.Data.UserId.ToString());
			NextFreeSpin = login.Data.NextFreeSpin;
			NextFreeSpinHighStakes = login.Data.NextFreeSpinHs;
			HighStakesUnlocked = login.Data.HighStakesUnlocked;
			// Only tag strings that exactly match a TagType name are kept; unknown tags are
			// dropped without notice.
			HashSet<TagType> tags = new HashSet<TagType>();
			if(login.Data.Tags != null) {
				foreach(string t in login.Data.Tags) {
					if(Enum.IsDefined(typeof(TagType), t)) {
						TagType tt = (TagType)Enum.Parse(typeof(TagType), t);
						tags.Add(tt);
					}
				}
			}
			Tags = tags;
            // Withdraw is only replaced when the server sends one, so an earlier value survives a
            // login without it.
            if (login.Data.Withdraw != null)
            {
                Withdraw = login.Data.Withdraw;
            }

            // Jobs scheduled during the previous session are dropped on each Login message.
            Scheduler.Clear ();



            if (login.Data.RemoteWorlds != null) {
				SetRemoteWorlds (login.Data.RemoteWorlds);


			}

	
			// A missing or empty feature list is applied as an empty array, so no feature stays
			// enabled from a prior session.
			if(login.Data.Features != null && login.Data.Features.Length > 0) {
				FFFeatures.SetEnabledFeatures(login.Data.Features);
			} else {
				DisableLogging.Logger.Log("NO FEATURES ENABLED!");
				FFFeatures.SetEnabledFeatures(new string[0]);
			}

			// Raised on every Login message, the first login included.
			if(OnReLogin != null) {
				OnReLogin();
			}

        };

		LoginComplete.OnEvent += (LoginComplete data) => {
			WorldId = data.Data.WorldId;
			ServerId = data.Data.ServerId;
			WorldName = data.Data.WorldName;
			PlayerPrefs.SetInt("world", WorldId);
			PlayerPrefs.Save();
			// Any earlier snapshot coroutine is stopped first so only one runs after repeated
			// logins.
			if(ResourceSnapshotCoroutine != null)
			{
				StopCoroutine(ResourceSnapshotCoroutine);
				ResourceSnapshotCoroutine = null;
			}
            ResourceSnapshotCoroutine = _MakeResourceSnapshot ();
            
            StartCoroutine (ResourceSnapshotCoroutine);
			if (OnLoginStatus != null) {
				OnLoginStatus (true);
			}
		};

		ChangeServer.OnEvent += (ChangeServer data) => {
			// A server-pushed ChangeServer reconnects the client to the given host and port.
			Client.ReconnectTo(data.Data.Host, data.Data.Port);
		};

		PlayerNameUpdated.OnEvent += (PlayerNameUpdated data) => {
			_PlayerName = data.Data.NewValue;
			if(OnPlayerNameUpdated != null) {
				OnPlayerNameUpdated (_PlayerName, data.Data.OldValue);
			}
		};

		ItemChange.OnEvent += (ItemChange data) => {
			// Only changes for this player are applied. The indexer adds keys it hasn't seen, and
			// listeners get the new and old values.
			if(data.Data.UserId == PlayerId) {
				_Inventory [data.Data.Key] = data.Data.NewValue;
				if(OnInventoryChange != null) {
					OnInventoryChange (data.Data.Key, data.Data.NewValue, data.Data.OldValue);
				}
			}
		};

		CooldownChange.OnEvent += (CooldownChange data) => {
			if(data.Data.UserId == PlayerId) {
				_Cooldowns [data.Data.Key] = data.Data.NewValue;
				if(OnCooldownChange != null) {
					OnCooldownChange (data.Data.Key, data.Data.NewValue, data.Data.OldValue);
				}
			}
		};
		
		ShieldUpdated.OnEvent += (ShieldUpdated data) => {
			// Shield updates are applied without a user id check.
			_PlayerCity.Shield = data.Data.Shield;
			_PlayerCity.Holiday = data.Data.Holiday;
			if(OnShieldUpdated != null) {
				OnShieldUpdated(_PlayerCity.Shield, data.Data.Holiday);
			}
		};

		UnitChange.OnEvent += (UnitChange data) => {
			if(data.Data.UserId == PlayerId) {
				_Units [data.Data.Key] = data.Data.NewValue;
                if (OnUnitsChange != null) {
					OnUnitsChange(data.Data.Key, data.Data.NewValue, data.Data.OldValue);
				}
			}
		};

		ResourceChange.OnEvent += (ResourceChange data) => {
			if(data.Data.UserId == PlayerId) {
				switch(data.Data.Resource) {
				// Resource amounts also take the message timestamp, which becomes the new starting
				// point for ComputeResource, before the snapshot is republished.
				case "TYPE_1":
					_PlayerStatus.Type1 = data.Data.NewValue;
					_PlayerStatus.Type1Time = data.Data.Timestamp;
					UpdateResourceSnapshot();
					break;
				case "TYPE_2":
					_PlayerStatus.Type2 = data.Data.NewValue;
					_PlayerStatus.Type2Time = data.Data.Timestamp;
					UpdateResourceSnapshot();
					break;
				case "TYPE_3":
					_PlayerStatus.Type3 = data.Data.NewValue;
					_PlayerStatus.Type3Time = data.Data.Timestamp;
					UpdateResourceSnapshot();
					break;
				case "TYPE_4":
					_PlayerStatus.Type4 = data.Data.NewValue;
					_PlayerStatus.Type4Time = data.Data.Timestamp;
					UpdateResourceSnapshot();
					break;
				case "TYPE_5":
					_PlayerStatus.Type5 = data.Data.NewValue;
					_PlayerStatus.Type5Time = data.Data.Timestamp;
					UpdateResourceSnapshot();
					break;
				case "CREDITS":
					Debug.Log("Credits: " + data.Data.NewValue + " to double: " + data.Data.NewDoubleValue);
					// Credits come from the double value, and Convert.ToInt32 rounds it to the
					// nearest integer, with halves going to the even one.
					_PlayerStatus.Credits = Convert.ToInt32(data.Data.NewDoubleValue);
					break;
				case "soldiers":
					_PlayerStatus.Soldiers = Convert.ToInt32(data.Data.NewValue);
					break;
				case "TYPE_EQ":
					int oldValue = _PlayerStatus.EqPoints;
					_PlayerStatus.EqPoints = (int)data.Data.NewValue;
					if(OnEquipmentPropertyChange != null) {
						OnEquipmentPropertyChange("Points", _PlayerStatus.EqPoints, oldValue);
					}
					break;
				case "CHIPS":
				case "TYPE_CHIPS":
					_PlayerStatus.Chips = (int)data.Data.NewValue;
					break;
				case "money":
					// The money timestamp is the point ComputeMoney counts ticks from. Resource
					// names not listed are ignored.
					_PlayerStatus.Money = data.Data.NewValue;
					_PlayerStatus.MoneyTime = data.Data.Timestamp;
					break;
				}
			}
		};

		LoyaltyUpdated.OnEvent += (data) => {
			_PlayerStatus.Loyalty = data.Data.NewValue;
			if(OnLoyaltyChange != null) {
				// Loyalty has no key, so listeners receive null as the property name.
				OnLoyaltyChange(null, data.Data.NewValue, data.Data.OldValue);
			}
		};

		UpkeepChange.OnEvent += (UpkeepChange data) => {
			if(data.Data.UserId == PlayerId) {
				_PlayerStatus.Upkeep = data.Data.NewValue;
			}
		};

		PowerChange.OnEvent += (PowerChange data) => {
			if(data.Data.UserId == PlayerId) {
				_PlayerStatus.Power = data.Data.NewValue;
			}
		};
		
		RewardsReceived.OnEvent += (data) => {
			if(OnRewardsReceived != null) {
				OnRewardsReceived(data.Data.Type, data.Data.Args, data.Data.Rewards);
			}
		};

		PlayerInfo.OnEvent += (PlayerInfo data) => {
			if(OnPlayerInfo != null) {
				OnPlayerInfo(data.Data);
			}
		};

		AppsflyerEvent.OnEvent += (data) => {
			DisableLogging.Logger.Log("AppsflyerEvent " + data.Data.Key + " = " + data.Data.Value);
			if(OnAppsflyerEvent != null) {
				OnAppsflyerEvent(data.Data.Key, data.Data.Value);
			}
		};

		// The feature setup calls below run after all the core handlers are registered.
		Pong.OnEvent += FF_Network_Messages_Pong_OnEvent;

		StartFeatureBuildings ();
		StartFeatureTasks ();
		StartFeatureTroops ();

		StartFeatureAlliance ();
		StartFeatureChat ();
		StartFeatureMessaging ();
		StartFeatureReports ();
		StartFeatureQuests ();
		StartFeatureAchievements ();
		StartFeatureResearch ();
		StartFeatureBookmarks ();
		StartFeatureHighScores ();
		StartFeatureHospital ();
		StartFeatureIncoming ();
		StartFeatureHero ();
		StartFeatureBoosts ();
		StartFeaturePresents ();
		StartFeatureCasino ();
		StartFeatureVip ();
		StartFeatureEvents ();

		StartFeatureTeleport ();
		StartFeatureOnlineStatus ();

		StartFeaturePayment ();
		StartFeatureDialogs ();
		StartFeatureFacebook ();

		StartFeatureEndgame ();

		StartFeatureActiveSkills ();
		StartFeaturePolls ();

		StartFeatureRemoteWorlds ();

		StartFeatureJunkyards ();
		StartFeatureTitles ();
		StartFeatureEquipment ();

		StartFeatureBlackmailing ();
		StartFeatureDiplomacy ();

		StartFeatureGarnetecConnect();
		StartFeatureTerms();
		


		PlayerInfo.LogEventHandlerCount ();

		// The static creation event is raised only after every handler and feature setup above has
		// run.
		if (OnInstanceCreated != null) {
			OnInstanceCreated (this);
		}

	}

	public static event InstanceCreatedHanlder OnInstanceCreated;
	
	// === CLIENT EVENT HANDLING ===
	void OnClientConnected() {
		_ConnectionStatus = ConnectionStatusType.CONNECTED;
		// Each connection gets a fresh sampler, so sampling starts over, and the first ping goes
		// out at once.
		TimeSampler = new TimeSampler(10, 30);
		SendPing();
	}
	
	void OnClientDisconnected() {
		// Dropping the sampler makes Ping return -1 and makes the pong handler ignore any late
		// replies.
		TimeSampler = null;
		_ConnectionStatus = ConnectionStatusType.DISCONNECTED;
		if (OnLoginStatus != null) {
			OnLoginStatus (false);
		}
	}
	
	void SendPing() {
		// The send time is kept so a pong is accepted only if it echoes this exact value, which
		// discards replies to older pings.
		LastPing = GetUnixTime(DateTime.UtcNow);
		Client.Send<Ping>(new Ping(LastPing));
	}
	
	void FF_Network_Messages_Pong_OnEvent (Pong data) {
		if(TimeSampler != null && LastPing == data.Data.ClientTime) {
			DateTime currentTime = DateTime.UtcNow;
			// While more samples are needed, each round trip updates the server-time offset and
			// another ping follows after 1 second. The round that completes sampling reports
			// latency to analytics and to the server.
			if(TimeSampler.NeedsMoreSamples) {
				ServerTimeOffsetMillis = TimeSampler.Update(data.Data.ClientTime, data.ServerTime, GetUnixTime(currentTime));
				Invoke("SendPing", 1.0f);
				if (!TimeSampler.NeedsMoreSamples) {
					GameAnalytics.NewDesignEvent("ping", TimeSampler.Latency);
					GameAnalytics.NewDesignEvent("ff:ping:world_"+WorldId, TimeSampler.Latency);
					ClientEvent("ping", 
					            new KeyValuePair<string, string>("ms",TimeSampler.Latency.ToString()),
					            new KeyValuePair<string, string>("world", WorldId.ToString())
					);
				}
			}  else {
				// Once sampling is complete, later pongs only schedule a ping every 30 seconds and
				// leave the offset unchanged.
				Invoke("SendPing", 30.0f);
			}
		}
	}

	public event ShieldHandler OnShieldUpdated;

	public event PropertyChangeHandler OnInventoryChange;

	public event LongPropertyChangeHandler OnCooldownChange;
}
