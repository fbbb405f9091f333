/*
 * Provides an immediate-mode Unity debug interface for a GameApi connection. Start sets up the
 * connection and subscribes to server events once. OnGUI then shows login and signup controls
 * until Api reports LOGIN status. After login it draws a header bar with player, present and
 * resource info, plus one panel chosen by Mode. Panels read state from Api and send requests when
 * buttons are pressed. Many panels create their state and register event handlers the first time
 * they are drawn, guarded by a null check or an init flag. Handlers write replies into fields that
 * the next OnGUI pass reads, so results appear on a later repaint. Returned request objects are
 * stored in fields and polled for status or completion, not awaited.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALTAVIA.Network;
using CALTAVIA.Network.Objects;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Requests;
using DisableLogging;
using MessageHeader = CALTAVIA.Network.Objects.MessageHeader;
using MessageBody = CALTAVIA.Network.Objects.MessageBody;
using CasinoBox = CALTAVIA.Network.Objects.CasinoBox;

public class ConnectionTestUI : MonoBehaviour
{
	/// <summary>
	/// Chooses the panel OnGUI draws below the header bar; each value is dispatched to one Do*
	/// method in the switch there.
	/// </summary>
	public enum ModeType
	{
		BUILDINGS,
		MESSAGES,
		QUESTS,
		STORE,
		GIFTS,
		ACHIEVEMENTS,
		BOOKMARKS,
		HIGHSCORES,
		HOSPITAL,
		INCOMING,
		HERO,
		BOOSTS,
		CASINO,
		VIP,
		EVENTS,
		MODIFIERS,
		TASKS,
		WORLDS,
		PAYMENT,
		ERROR,
		FACEBOOK,
		ENDGAME,
	}

	/// <summary>
	/// Holds the latest casino state delivered by the OnCasinoBoxUpdated and OnCasinoRewards
	/// handlers registered in DoCasino; Reset empties it before each spin.
	/// </summary>
	private class CasinoData
	{
		public CasinoBox Box;
		/// <summary>
		/// -1 stands for no slot recorded yet; Reset restores it.
		/// </summary>
		public int SlotIndex = -1;
		public int BoxIndex;
		public RewardData[] Rewards;
		public RewardData[] BoxRewards;

		/// <summary>
		/// BoxIndex is left as is; it is only read while BoxRewards is non-null, and the rewards
		/// handler sets both together.
		/// </summary>
		public void Reset ()
		{
			SlotIndex = -1;
			Box = null;
			Rewards = null;
			BoxRewards = null;
		}
	}

	/// <summary>
	/// State for DoEvents. Busy marks an overview request in flight. A non-null HistoryRequest or
	/// HighscoreRequest means that reply is still awaited. History or Highscore, once filled, take
	/// over the panel until Close is pressed.
	/// </summary>
	private class EventStatusData
	{
		public bool Busy;
		public GetEventHistory HistoryRequest;
		public GameEventHistory.EventData[] History;
		public GetEventHighscore HighscoreRequest;
		public System.Collections.Generic.List<GameEventHighscoreEntry> Highscore;
		public GameEventClassType SelectedEventClass;
		public GameEventOverviewData[] OverviewData;
	}

	/// <summary>
	/// State for DoHighScores. LastRefresh is the server time in ms of the last Data.Refresh.
	/// PersonalRequesting keeps the personal request from being sent again while a reply is
	/// awaited. Type and Region select the board to fetch.
	/// </summary>
	private class HighScoresStruct
	{
		public long LastRefresh;
		public bool Personal;
		public bool PersonalRequesting;
		public HighScoreData Data;
		public HighScoreRecord[] PersonalRecords;
		public HighScoreType Type = HighScoreType.alliance;
		public string Region = "all";
	}

	/// <summary>
	/// Public, so it can be set from the Unity Inspector or other code; OnGUI reads it on every
	/// pass to pick the panel.
	/// </summary>
	public ConnectionTestUI.ModeType Mode;
	public GameApi Api;
	/// <summary>
	/// Filled by the Signup event handler in Start and passed to Api.Login by the Login button.
	/// </summary>
	public string Token;
	/// <summary>
	/// Kept so OnGUI can show progress while its Status is neither SUCCESS nor ERROR.
	/// </summary>
	public CALTAVIA.Network.Requests.Login LoginRequest;
	public CALTAVIA.Network.Requests.Signup SignupRequest;
	string Username = string.Empty;
	Vector2 _AchievementScroll;
	Vector2 _BuildingsScroll;
	/// <summary>
	/// Appended one header at a time by the OnMessageHeader handler; DoMessages lists them and
	/// OnMessageUpdated edits entries in place.
	/// </summary>
	System.Collections.Generic.List<MessageHeader> Headers = new System.Collections.Generic.List<MessageHeader>();
	/// <summary>
	/// Cleared by DoMessages when a header is selected, refilled by OnMessageBody, and sorted when
	/// that event delivers its null end marker.
	/// </summary>
	System.Collections.Generic.List<MessageBody> Bodies = new System.Collections.Generic.List<MessageBody>();
	/// <summary>
	/// The resource order DoBuildings uses for its rate columns.
	/// </summary>
	static readonly ResourceType[] _resourceTypes = { ResourceType.TYPE_1, ResourceType.TYPE_2, ResourceType.TYPE_3, ResourceType.TYPE_4, ResourceType.TYPE_5 };
	
	/// <summary>
	/// Unity calls this once before the first OnGUI. The handlers attached here stay on the events,
	/// so they feed the fields above for the component's lifetime.
	/// </summary>
	void Start ()
	{
		// DoBuildings later reads building definitions through GameMetaData.FindBuilding.
		GameMetaData.Initialize ();

		// Set host and port of the server that this client will connect to.
		Api.Client.Connection.SetHost (Api.Client.Hostname, Api.Client.Port);

		Api.Client.Connection.Secure = true;

		// Set after host and Secure, so the connection is requested only once it is configured.
		Api.Client.Connection.ShouldEstablish = true;

		// Keeps the token from a signup reply so the Login button can use it without typing it in.
		CALTAVIA.Network.Messages.Signup.OnEvent += delegate(CALTAVIA.Network.Messages.Signup data)
		{
			this.Token = data.Data.Token;
		};

		// On every login event, subscribes to a fixed area string with the flag true.
		CALTAVIA.Network.Messages.Login.OnEvent += delegate(CALTAVIA.Network.Messages.Login data)
		{
			this.Api.SubscribeAreas(new[]{ "20,1" }, true);
		};
		
		this.Api.OnReportAdded += delegate(PlayerReport report, bool isNew)
		{
			DisableLogging.Logger.Log("report " + report.Subject);
		};

		this.Api.OnFindAllianceResult += delegate(string query, CALTAVIA.Network.Messages.AllianceSearchResults.AllianceSearchRecord record, bool hasMore)
		{
			DisableLogging.Logger.Log(string.Format("Q:{0} ID:{1} Name:{2} Power:{3} Members:{4} Join:{5} {6}", new object[]
			{
				query,
				record.Id,
				record.Name,
				record.Power,
				record.Members,
				record.JoinMode,
				hasMore
			}));
		};
		// A null header ends a header batch; it only clears HeadersLoading and is not added to the
		// list.
		this.Api.OnMessageHeader += delegate(MessageHeader header)
		{
			if (header == null)
			{
				this.HeadersLoading = false;
				return;
			}
			this.Headers.Add(header);
		};
		// A null body ends a body batch. The sort orders the list newest first: for x.Sent=100 and
		// y.Sent=200, Math.Sign(200-100)=1, so x goes after y. Math.Sign turns the long difference
		// into the int a Comparison needs, so large gaps cannot overflow an int cast.
		this.Api.OnMessageBody += delegate(MessageBody body, string headerId)
		{
			if (body == null)
			{
				this.Bodies.Sort((MessageBody x, MessageBody y) => Math.Sign(y.Sent - x.Sent));
				return;
			}
			this.Bodies.Add(body);
		};
		// Looks up the cached header by id and updates its read and replied state. Ids not in
		// Headers are ignored. DoMessages marks headers with Read <= 0 as unread.
		this.Api.OnMessageUpdated += delegate(string id, long read, bool replied)
		{
			MessageHeader messageHeader = this.Headers.Find((MessageHeader obj) => obj.Id == id);
			if (messageHeader != null)
			{
				messageHeader.Read = read;
				messageHeader.Replied = replied;
			}
			return;
		};
		// Stored for DoQuests, which shows the rewards until OK sets the field back to null.
		this.Api.OnQuestComplete += delegate(QuestType type, int index, System.Collections.Generic.IDictionary<ResourceType, int> rewards)
		{
			this.QuestRewards = rewards;
		};

		this.Api.OnSuggestedAlliance += delegate(CALTAVIA.Network.Messages.SuggestedAlliances.SuggestedAlliance suggestion)
		{
			DisableLogging.Logger.Log(suggestion.Name + " " + suggestion.Power);
		};
	}
	/// <summary>
	/// Unity calls OnGUI for several events per frame, such as layout, repaint and input. GUILayout
	/// calls must therefore be made in the same order on each pass. Panels guard their one-time
	/// requests with flags or null checks so a request is not repeated on every pass.
	/// </summary>
	void OnGUI ()
	{
		// There are three states. Once logged in, the full debug interface is drawn. While a login
		// or signup request is running, a centred status line is shown. Otherwise the login and
		// signup form is shown.
		if (this.Api.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN)
		{
			// The header bar is 80 px high at y=10. The panel area below starts at y=100 with
			// height Screen.height-110, which leaves a 10 px margin at the bottom.
			GUILayout.BeginArea(new Rect(10f, 10f, (float)(Screen.width - 20), 80f));
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			GUILayout.Box(this.Api.PlayerName, new GUILayoutOption[]
			{
				GUILayout.ExpandWidth(false)
			});
			GUILayout.Label(string.Format("World: {0} @ {1}", this.Api.WorldId, this.Api.ServerId), new GUILayoutOption[0]);
			GUILayout.FlexibleSpace();
			GUILayout.Box(string.Format("Pending; {0}", this.Api.Client.Pending), new GUILayoutOption[0]);
			// A countdown is shown while NextPresentSeconds is positive; at zero or below, the
			// claim button appears instead.
			if (this.Api.NextPresentSeconds > 0)
			{
				GUILayout.Box(string.Format("Next Present: {0}s", this.Api.NextPresentSeconds), new GUILayoutOption[0]);
			}
			else if (GUILayout.Button("Claim Present!", new GUILayoutOption[0]))
			{
				this.Api.ClaimPresent(null);
			}
			// PlayerCity can be null; the coordinates and teleport button are drawn only once a
			// city is known.
			if (this.Api.PlayerCity != null)
			{
				GUILayout.Box(string.Format("City: {0},{1}", this.Api.PlayerCity.X, this.Api.PlayerCity.Y), new GUILayoutOption[0]);
				if (GUILayout.Button("Random Teleport", new GUILayoutOption[0]))
				{
					// Uses one item keyed "random_teleporter" from the inventory.
					this.Api.UseItem("random_teleporter", 1);
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			// Each resource is shown as value/capacity@rate, reusing one local for all five.
			GameApi.ResourceInfo resourceType = this.Api.ResourceType1;
			GUILayout.Box(string.Format("TYPE_1: {0}/{1}@{2} ", new object[]
			{
				resourceType.Value,
				resourceType.Capacity,
				resourceType.Rate
			}), new GUILayoutOption[]
			{
				GUILayout.ExpandWidth(false)
			});
			resourceType = this.Api.ResourceType2;
			GUILayout.Box(string.Format("TYPE_2: {0}/{1}@{2} ", new object[]
			{
				resourceType.Value,
				resourceType.Capacity,
				resourceType.Rate
			}), new GUILayoutOption[]
			{
				GUILayout.ExpandWidth(false)
			});
			resourceType = this.Api.ResourceType3;
			GUILayout.Box(string.Format("TYPE_3: {0}/{1}@{2} ", new object[]
			{
				resourceType.Value,
				resourceType.Capacity,
				resourceType.Rate
			}), new GUILayoutOption[]
			{
				GUILayout.ExpandWidth(false)
			});
			resourceType = this.Api.ResourceType4;
			GUILayout.Box(string.Format("TYPE_4: {0}/{1}@{2} ", new object[]
			{
				resourceType.Value,
				resourceType.Capacity,
				resourceType.Rate
			}), new GUILayoutOption[]
			{
				GUILayout.ExpandWidth(false)
			});
			resourceType = this.Api.ResourceType5;
			GUILayout.Box(string.Format("TYPE_5: {0}/{1}@{2} ", new object[]
			{
				resourceType.Value,
				resourceType.Capacity,
				resourceType.Rate
			}), new GUILayoutOption[]
			{
				GUILayout.ExpandWidth(false)
			});
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
			GUILayout.BeginArea(new Rect(10f, 100f, (float)(Screen.width - 20), (float)(Screen.height - 110)));
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			// Any Mode value without a case here draws an empty panel.
			switch (this.Mode)
			{
			case ConnectionTestUI.ModeType.BUILDINGS:
				this.DoBuildings();
				break;
			case ConnectionTestUI.ModeType.MESSAGES:
				this.DoMessages();
				break;
			case ConnectionTestUI.ModeType.QUESTS:
				this.DoQuests();
				break;
			case ConnectionTestUI.ModeType.STORE:
				this.DoStore();
				break;
			case ConnectionTestUI.ModeType.GIFTS:
				this.DoGifts();
				break;
			case ConnectionTestUI.ModeType.ACHIEVEMENTS:
				this.DoAchievements();
				break;
			case ConnectionTestUI.ModeType.BOOKMARKS:
				this.DoBookmarks();
				break;
			case ConnectionTestUI.ModeType.HIGHSCORES:
				this.DoHighScores();
				break;
			case ConnectionTestUI.ModeType.HOSPITAL:
				this.DoHospital();
				break;
			case ConnectionTestUI.ModeType.INCOMING:
				this.DoIncomingCollisions();
				break;
			case ConnectionTestUI.ModeType.HERO:
				this.DoIncomingHero();
				break;
			case ConnectionTestUI.ModeType.BOOSTS:
				this.DoBoosts();
				break;
			case ConnectionTestUI.ModeType.CASINO:
				this.DoCasino();
				break;
			case ConnectionTestUI.ModeType.VIP:
				this.DoVip();
				break;
			case ConnectionTestUI.ModeType.EVENTS:
				this.DoEvents();
				break;
			case ConnectionTestUI.ModeType.MODIFIERS:
				this.DoModifiers();
				break;
			case ConnectionTestUI.ModeType.TASKS:
				this.DoTasks();
				break;
			case ConnectionTestUI.ModeType.WORLDS:
				this.DoWorlds();
				break;
			case ConnectionTestUI.ModeType.PAYMENT:
				this.DoPayment();
				break;
			case ConnectionTestUI.ModeType.ERROR:
				this.DoError();
				break;
			case ConnectionTestUI.ModeType.FACEBOOK:
				this.DoFacebook();
				break;
			case ConnectionTestUI.ModeType.ENDGAME:
				this.DoEndgame();
				break;
			}
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		else if (this.LoginRequest != null && this.LoginRequest.Status != RequestStatus.SUCCESS && this.LoginRequest.Status != RequestStatus.ERROR)
		{
			// Reached while a LoginRequest exists and has not finished. A finished request,
			// successful or failed, falls through to the form unless status has become LOGIN.
			Rect position = new Rect(0f, (float)(Screen.height / 2), (float)Screen.width, 40f);
			string text = "loging in ... " + this.LoginRequest.Status;
			GUIStyle gUIStyle = new GUIStyle();
			gUIStyle.alignment = TextAnchor.MiddleCenter;
			GUI.Label(position, text, gUIStyle);
		}
		else if (this.SignupRequest != null && this.SignupRequest.Status != RequestStatus.SUCCESS && this.SignupRequest.Status != RequestStatus.ERROR)
		{
			Rect position2 = new Rect(0f, (float)(Screen.height / 2), (float)Screen.width, 40f);
			string text2 = "signup ... " + this.SignupRequest.Status;
			GUIStyle gUIStyle2 = new GUIStyle();
			gUIStyle2.alignment = TextAnchor.MiddleCenter;
			GUI.Label(position2, text2, gUIStyle2);
		}
		else
		{
			// A 200 px wide column centred horizontally, starting 100 px above screen centre.
			GUILayout.BeginArea(new Rect((float)(Screen.width / 2 - 100), (float)(Screen.height / 2 - 100), 200f, 500f));
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			if (GUILayout.Button("Login", new GUILayoutOption[0]))
			{
				// Token is empty until a signup event or Inspector value fills it. The request is
				// kept so the next passes show its status.
				this.LoginRequest = this.Api.Login(this.Token, "en");
                this.LoginRequest.watch();
			}
			GUILayout.Space(10f);
			this.Username = GUILayout.TextField(this.Username, new GUILayoutOption[0]);
			// Shows the error of the previous signup attempt until a new Signup press replaces the
			// request.
			if (this.SignupRequest != null && this.SignupRequest.Status == RequestStatus.ERROR)
			{
				GUILayout.Label("Error: " + this.SignupRequest.Error, new GUILayoutOption[0]);
			}
			if (GUILayout.Button("Signup", new GUILayoutOption[0]))
			{
				this.SignupRequest = this.Api.Signup(this.Username, "xx");
                this.SignupRequest.watch();
			}
			GUILayout.Label("Token: " + this.Token, new GUILayoutOption[0]);
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
	/// <summary>
	/// Draws all achievement categories in one scroll view. The single Suggestion is wrapped in a
	/// one-element list so the same helper draws it; a null suggestion is skipped by the helper's
	/// null check.
	/// </summary>
	void DoAchievements ()
	{
		this._AchievementScroll = GUILayout.BeginScrollView(this._AchievementScroll, new GUILayoutOption[0]);
		GUILayout.Label("Completed", new GUILayoutOption[0]);
		this.DoAchievmentsSub(this.Api.Achievements.Completed, true);
		GUILayout.Label("Buildings", new GUILayoutOption[0]);
		this.DoAchievmentsSub(this.Api.Achievements.Buildings, false);
		GUILayout.Label("Research", new GUILayoutOption[0]);
		this.DoAchievmentsSub(this.Api.Achievements.Research, false);
		GUILayout.Label("Units", new GUILayoutOption[0]);
		this.DoAchievmentsSub(this.Api.Achievements.Units, false);
		GUILayout.Label("Defense", new GUILayoutOption[0]);
		this.DoAchievmentsSub(this.Api.Achievements.Defense, false);
		GUILayout.Label("Other", new GUILayoutOption[0]);
		this.DoAchievmentsSub(this.Api.Achievements.Other, false);
		GUILayout.Label("Suggested", new GUILayoutOption[0]);
		System.Collections.Generic.List<PlayerAchievement> list = new System.Collections.Generic.List<PlayerAchievement>();
		list.Add(this.Api.Achievements.Suggestion);
		this.DoAchievmentsSub(list, false);
		GUILayout.EndScrollView();
	}
	/// <summary>
	/// Null entries are skipped. When completed is true, every entry is drawn with a Claim button.
	/// When false, only the first non-null entry is drawn: for [null, A, B], only A appears.
	/// </summary>
	void DoAchievmentsSub (System.Collections.Generic.List<PlayerAchievement> list, bool completed)
	{
		using (System.Collections.Generic.List<PlayerAchievement>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PlayerAchievement current = enumerator.Current;
				if (current != null)
				{
					GUILayout.BeginHorizontal(new GUILayoutOption[0]);
					GUILayout.Box(current.DisplayText, new GUILayoutOption[]
					{
						GUILayout.Width(500f)
					});
					GUILayout.EndHorizontal();
					if (!completed)
					{
						// The break comes before the Claim button, so lists drawn with
						// completed=false show no claim control.
						break;
					}
					if (GUILayout.Button("Claim", new GUILayoutOption[0]))
					{
						this.Api.ClaimAchievement(current.Id);
					}
				}
			}
		}
	}
	/// <summary>
	/// Text field contents kept between OnGUI passes, since immediate-mode fields hold no state of
	/// their own.
	/// </summary>
	string bmName = string.Empty;
	string bmX = string.Empty;
	string bmY = string.Empty;
	/// <summary>
	/// Lists every bookmark with a Remove button, then a form to add a new one in the current
	/// world.
	/// </summary>
	void DoBookmarks ()
	{
		using (System.Collections.Generic.Dictionary<long, PlayerBookmark>.ValueCollection.Enumerator enumerator = this.Api.Bookmarks.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PlayerBookmark current = enumerator.Current;
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.Box(string.Format("{0}@{1} \"{2}\" ({3},{4})", new object[]
				{
					current.Id,
					current.Type,
					current.Name,
					current.X,
					current.Y
				}), new GUILayoutOption[0]);
				if (GUILayout.Button("Remove", new GUILayoutOption[0]))
				{
					this.Api.RemoveBookmark(current.Id);
				}
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.Space(10f);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.Label("Name:", new GUILayoutOption[0]);
		this.bmName = GUILayout.TextField(this.bmName, new GUILayoutOption[0]);
		GUILayout.Label("X:", new GUILayoutOption[0]);
		this.bmX = GUILayout.TextField(this.bmX, new GUILayoutOption[0]);
		GUILayout.Label("Y:", new GUILayoutOption[0]);
		this.bmY = GUILayout.TextField(this.bmY, new GUILayoutOption[0]);
		if (GUILayout.Button("Add", new GUILayoutOption[0]))
		{
			// int.Parse throws a FormatException when X or Y is empty or not an integer, so both
			// fields must hold integers before Add is pressed.
			this.Api.AddBookmark(this.bmName, int.Parse(this.bmX), int.Parse(this.bmY), GameApi.Instance.WorldId);
		}
		GUILayout.EndHorizontal();
	}
	/// <summary>
	/// Remaining seconds are (End - server time) / 1000 with integer division. A boost 65,500 ms
	/// from ending shows 65; an ended boost shows a negative value.
	/// </summary>
	void DoBoosts ()
	{
		using (System.Collections.Generic.IEnumerator<PlayerBoost> enumerator = this.Api.Boosts.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PlayerBoost current = enumerator.Current;
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.Box(string.Format("{0} {1} ({2}s)", current.Id, current.Key, (current.End - this.Api.GetServerTime()) / 1000L), new GUILayoutOption[0]);
				if (GUILayout.Button("Discard", new GUILayoutOption[0]))
				{
					this.Api.DiscardBoost(current.Id);
				}
				GUILayout.EndHorizontal();
			}
		}
	}
	/// <summary>
	/// The top row shows a rate breakdown for each resource from ComputeResourceInfo. Below it, a
	/// scroll list shows each building with Upgrade and Demolish buttons and the timing of its
	/// current level's upgrade.
	/// </summary>
	void DoBuildings ()
	{
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		ResourceType[] array = ConnectionTestUI._resourceTypes;
		for (int i = 0; i < array.Length; i++)
		{
			ResourceType resourceType = array[i];
			GameApi.ResourceInfo resourceInfo = this.Api.ComputeResourceInfo(resourceType);
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			GUILayout.Label(resourceType.ToString(), new GUILayoutOption[0]);
			GUILayout.Box(string.Format("Base: {0}", resourceInfo.BaseRate), new GUILayoutOption[0]);
			GUILayout.Box(string.Format("Hero: {0}", resourceInfo.HeroRate), new GUILayoutOption[0]);
			GUILayout.Box(string.Format("Research: {0}", resourceInfo.ResearchRate), new GUILayoutOption[0]);
			GUILayout.Box(string.Format("Boost: {0}", resourceInfo.BoostRate), new GUILayoutOption[0]);
			GUILayout.Box(string.Format("Upkeep: {0}", resourceInfo.Upkeep), new GUILayoutOption[0]);
			GUILayout.Box(string.Format("Capacity: {0}", resourceInfo.Capacity), new GUILayoutOption[0]);
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();
		this._BuildingsScroll = GUILayout.BeginScrollView(this._BuildingsScroll, new GUILayoutOption[]
		{
			GUILayout.ExpandWidth(true),
			GUILayout.ExpandHeight(true)
		});
		using (System.Collections.Generic.Dictionary<long, PlayerBuilding>.ValueCollection.Enumerator enumerator = this.Api.Buildings.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PlayerBuilding current = enumerator.Current;
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.Box(string.Format("{0}#{1} Level:{2} Slot:{3}", new object[]
				{
					current.Type,
					current.Id,
					current.Level,
					current.Slot
				}), new GUILayoutOption[]
				{
					GUILayout.Width(300f)
				});
				if (GUILayout.Button("Upgrade", new GUILayoutOption[]
				{
					GUILayout.ExpandWidth(false)
				}))
				{
					this.Api.UpgradeBuilding(current.Id, false);
				}
				if (GUILayout.Button("Demolish", new GUILayoutOption[]
				{
					GUILayout.ExpandWidth(false)
				}))
				{
					this.Api.RemoveBuilding(current.Id, false, false);
				}
				// The definition and level found here supply the base UpgradeDuration used in the
				// line below.
				BuildingDefinition buildingDefinition = GameMetaData.FindBuilding(current.Type);
				BuildingDefinitionLevel level = buildingDefinition.GetLevel(current.Level);
				// Speedup is base*100/effective - 100. With a base of 600 and an effective
				// duration of 500, that is 60000/500 - 100 = 20%. The double cast on the base
				// makes the division floating point.
				GUILayout.Label(string.Format("Upgrade: {0}/{1} (Speedup: {2}%) {3}", new object[]
				{
					this.Api.GetEffectiveBuildDuration(level.UpgradeDuration),
					level.UpgradeDuration,
					(double)level.UpgradeDuration * 100.0 / this.Api.GetEffectiveBuildDuration(level.UpgradeDuration) - 100.0,
					this.Api.GetMultiplier(this.Api.Modifiers.GetModifier(ModifierType.constructionSpeedBonus))
				}), new GUILayoutOption[0]);
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.EndScrollView();
	}

	/// <summary>
	/// Null until the CASINO panel is first drawn; creating it also registers the two casino
	/// handlers, so they are added only once.
	/// </summary>
	ConnectionTestUI.CasinoData Casino;

	void DoCasino ()
	{
		if (Casino == null)
		{
			Casino = new ConnectionTestUI.CasinoData();
			// Stores the box and copies its Index into SlotIndex; a null box hides the box
			// controls.
			Api.OnCasinoBoxUpdated += delegate(CasinoBox box) {
				this.Casino.Box = box;
				if (box != null)
					this.Casino.SlotIndex = box.Index;
			};
			// A slotIndex of 0 or more carries slot rewards. A negative slotIndex carries the
			// rewards of an opened box, with rewardIndex as the chosen box position.
			Api.OnCasinoRewards += delegate(int slotIndex, int rewardIndex, RewardData[] rewards) {
				if (slotIndex >= 0)
				{
					this.Casino.SlotIndex = slotIndex;
					this.Casino.Rewards = rewards;
				}
				else
				{
					this.Casino.BoxIndex = rewardIndex;
					this.Casino.BoxRewards = rewards;
				}
			};
		}

		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.Box (string.Format("Chips: {0}", Api.Chips), new GUILayoutOption[0]);
		if (Api.NextFreeSpinSeconds > 0)
			GUILayout.Box (string.Format("Next Free Spin in {0}s", Api.NextFreeSpinSeconds), new GUILayoutOption[0]);
		else
			GUILayout.Box ("Free!", new GUILayoutOption[0]);
		if(GUILayout.Button("Spin", new GUILayoutOption[0]))
		{
			// Clears earlier results so the display stays empty until the new spin's events
			// arrive.
			Casino.Reset();
			Api.PlayCasino(false);
		}
		if(GUILayout.Button("Spin high stakes!", new GUILayoutOption[0]))
		{
			Casino.Reset();
			Api.PlayCasino(true);
		}
		GUILayout.EndHorizontal();

		if(Casino.Box != null)
		{
			GUILayout.Label (Casino.Box.Type + " BOX@" + Casino.Box.Index, new GUILayoutOption[0]);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			if(GUILayout.Button("Take#1", new GUILayoutOption[0]))
			{
				// Picks are sent as positions 0, 1 and 2; Take All sends -1.
				Api.OpenCasinoBox(0);
			}
			if(GUILayout.Button("Take#2", new GUILayoutOption[0]))
			{
				Api.OpenCasinoBox(1);
			}
			if(GUILayout.Button("Take#3", new GUILayoutOption[0]))
			{
				Api.OpenCasinoBox(2);
			}
			GUILayout.Space (10f);
			if(GUILayout.Button("Take All", new GUILayoutOption[0]))
			{
				Api.OpenCasinoBox(-1);
			}
			GUILayout.EndHorizontal();
		}

		// Box rewards take precedence; slot rewards are shown only when no box result is stored.
		if(Casino.BoxRewards != null)
		{
			GUILayout.Label ("Box at slot" + Casino.SlotIndex + " contained", new GUILayoutOption[0]);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			for(int i=0; i < Casino.BoxRewards.Length; i++)
			{
				RewardData reward = Casino.BoxRewards[i];
				// Marks the chosen reward, or every reward when BoxIndex is -1. With BoxIndex 1
				// and three rewards, only the second is marked GET!.
				if(i == Casino.BoxIndex || Casino.BoxIndex == -1)
					GUILayout.Box (string.Format("{0}.{1} x {2} GET!", reward.Type, reward.Key, reward.Value), new GUILayoutOption[0]);
				else
					GUILayout.Box (string.Format("{0}.{1} x {2}", reward.Type, reward.Key, reward.Value), new GUILayoutOption[0]);
			}
			GUILayout.EndHorizontal();
		}
		else if(Casino.Rewards != null)
		{
			GUILayout.Label ("Slot " + Casino.SlotIndex + " contained", new GUILayoutOption[0]);
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			for(int i=0; i < Casino.Rewards.Length; i++)
			{
				RewardData reward = Casino.Rewards[i];
				GUILayout.Box (string.Format("{0}.{1} x {2} GET!", reward.Type, reward.Key, reward.Value), new GUILayoutOption[0]);
			}
			GUILayout.EndHorizontal();
		}
	}

	/// <summary>
	/// Draws one line per endgame goal, computed at a single server time. The format indices are
	/// out of order: {7} is the goal state, {8} the goal's progress and {6} the alliance's
	/// progress, each rounded with Math.Round.
	/// </summary>
	void DoEndgame ()
	{
		if(Api.EndgameInfo != null)
		{
			long time = this.Api.GetServerTime();
			foreach(EndgameGoalInfo element in Api.EndgameInfo)
			{
				// A null entry or a null Goal gets a box showing which of the two is missing,
				// instead of throwing.
				if(element != null && element.Goal != null)
					GUILayout.Box (string.Format("{1}#{0} {7} Level:{2} [{3}/{4}] Owner:{5} Progress:{8}% ({6}%)",
					                            element.Goal.Id, element.Goal.Key, element.Level, element.Points, element.LevelPoints, element.IsOwner,
					                            Math.Round(element.AllianceProgressPercent(time)), element.Goal.CurrentState(time), Math.Round(element.Goal.ProgressPercent(time))), new GUILayoutOption[0]);
				else
					GUILayout.Box (string.Format("dafuq? Goal:{0} Info:{1}", element != null && element.Goal != null, element != null), new GUILayoutOption[0]);
			}
		}
	}

	/// <summary>
	/// The ErrorTest request in flight or awaiting acknowledgement. While it is non-null, the test
	/// buttons are hidden.
	/// </summary>
	CALTAVIA.Network.Requests.AbstractRequest PendingError; 
	/// <summary>
	/// Set by HandleOnPendingErrorFinished and shown in the result box, to compare the finished
	/// event with the request status.
	/// </summary>
	bool PendingErrorFinished;

	/// <summary>
	/// Sends an ErrorTest built from null, "error" or "valid", then shows progress and the result.
	/// In each condition, GUILayout.Button is evaluated before the null check, so all three buttons
	/// are always drawn and the layout stays the same across passes.
	/// </summary>
	void DoError ()
	{
		if(this.PendingError == null)
		{
			if(GUILayout.Button("Input Error", new GUILayoutOption[0]))
				this.PendingError = new CALTAVIA.Network.Requests.ErrorTest (null);
			if(GUILayout.Button("Logic Error", new GUILayoutOption[0]) && this.PendingError == null)
				this.PendingError = new CALTAVIA.Network.Requests.ErrorTest ("error");
			if(GUILayout.Button("No Error", new GUILayoutOption[0]) && this.PendingError == null)
				this.PendingError = new CALTAVIA.Network.Requests.ErrorTest ("valid");

            if (this.PendingError != null)
            {
                this.PendingErrorFinished = false;
                this.Api.Client.Send<CALTAVIA.Network.Requests.AbstractRequest>(this.PendingError);
                // The finished flag is reset just above before subscribing, so it reflects only
                // this request.
                this.PendingError.watch().OnFinished += HandleOnPendingErrorFinished;
            }
		}
		else if(PendingError.Status == RequestStatus.PENDING || PendingError.Status == RequestStatus.EXECUTING)
		{
			// Shown while the status is PENDING or EXECUTING.
			GUILayout.Box (string.Format("{0} {1}", PendingError.Status, PendingError.RequestId));
		}
		else
		{
            // Any other status is treated as finished and shows status, id, error, details and the
            // finished flag. OK clears PendingError so a new test can be sent.
            GUILayout.Box (string.Format("{0} {1} {2} {3} {4}", PendingError.Status, PendingError.RequestId, PendingError.Error, PendingError.ErrorDetails, PendingErrorFinished));
			if(GUILayout.Button("OK"))
				PendingError = null;
		}
	}

    void HandleOnPendingErrorFinished(bool success)
    {
        this.PendingErrorFinished = true;
    }

	/// <summary>
	/// Null until the EVENTS panel is first drawn; creating it registers the three event handlers
	/// once.
	/// </summary>
	ConnectionTestUI.EventStatusData EventStatus;

	void DoEvents ()
	{
		if(EventStatus == null)
		{
			EventStatus = new ConnectionTestUI.EventStatusData();
			// Replies for a class other than the selected one are dropped. If Player is switched
			// to Alliance while a player overview is pending, that reply is ignored. Busy was
			// already reset on the switch, so an alliance request goes out on the next pass.
			Api.OnEventOverview += delegate(GameEventClassType eventClass, GameEventOverviewData[] data) {
				if(eventClass == EventStatus.SelectedEventClass)
				{
					EventStatus.OverviewData = data;
					EventStatus.Busy = false;
				}
			};

			// Copies the entries into a new list, so the panel keeps them after the event returns.
			Api.OnEventHighscore += delegate(long eventId, System.Collections.Generic.IEnumerable<GameEventHighscoreEntry> entries) {
				EventStatus.HighscoreRequest = null;
				EventStatus.Highscore = new System.Collections.Generic.List<GameEventHighscoreEntry>(entries);
			};

			Api.OnEventHistory += delegate(GameEventHistory.EventData[] history) {
				EventStatus.HistoryRequest = null;
				EventStatus.History = history;
			};
		}

		long serverTime = Api.GetServerTime ();
		GameEventStatus.EventDataEntry currentEvent = Api.CurrentEvent;

		GUILayout.BeginHorizontal (new GUILayoutOption[0]);
		// Server times are in ms and divided by 1000 for seconds. An event that has not started
		// shows time until start; otherwise it shows time until end.
		if(currentEvent == null)
			GUILayout.Box ("No Event...");
		else if(currentEvent.Start > serverTime)
			GUILayout.Box (string.Format ("Next Event in {0}s", (currentEvent.Start - serverTime) / 1000));
		else
			GUILayout.Box (string.Format ("Event ends in {0}s", (currentEvent.End - serverTime) / 1000));
		// The Claim all button appears only when there is at least one claimable reward.
		GUILayout.Box (string.Format("Claimable Event Rewards: {0}", Api.ClaimableEvents.Count));
		if(Api.ClaimableEvents.Count > 0)
		{
			if(GUILayout.Button ("Claim all"))
				Api.ClaimEventRewards(Api.ClaimableEvents);
		}
		GUILayout.EndHorizontal();

		// The branches have a fixed precedence: pending history, history results, highscore
		// results, pending highscore, and then the overview with its class toggle.
		if(EventStatus.HistoryRequest != null)
		{
			GUILayout.Label ("GetEventHistory...");
		}
		else if(EventStatus.History != null)
		{
			// Close clears both the results and the request, which returns the panel to the
			// overview.
			if(GUILayout.Button ("Close"))
			{
				EventStatus.History = null;
				EventStatus.HistoryRequest = null;
			}

			foreach(GameEventHistory.EventData data in EventStatus.History)
			{
				GUILayout.Label (string.Format("{0}@{1}", data.EventKey, data.Id));
				foreach(GameEventHighscoreEntry entry in data.ValuesAsEntries)
					GUILayout.Box (string.Format ("#{0} [{1}] {2} {3}", entry.Position, entry.Points, entry.Name, entry.AllianceName));
			}
		}
		else if(EventStatus.Highscore != null)
		{
			if(GUILayout.Button ("Close"))
			{
				EventStatus.Highscore = null;
				EventStatus.HighscoreRequest = null;
			}

			foreach(GameEventHighscoreEntry entry in EventStatus.Highscore)
				GUILayout.Box (string.Format ("#{0} [{1}] {2} {3}", entry.Position, entry.Points, entry.Name, entry.AllianceName));
		}
		else if(EventStatus.HighscoreRequest != null)
		{
			GUILayout.Label ("HighscoreRequest...");
		}
		else
		{
			GUILayout.BeginHorizontal (new GUILayoutOption[0]);
			// The selected class is shown as a box and the other as a button. Switching clears
			// OverviewData and Busy so the overview is fetched again for the new class.
			if(EventStatus.SelectedEventClass == GameEventClassType.player)
			{
				GUILayout.Box ("Player");
				if(GUILayout.Button ("Alliance"))
				{
					EventStatus.SelectedEventClass = GameEventClassType.alliance;
					EventStatus.OverviewData = null;
					EventStatus.Busy = false;
				}
			}
			else
			{
				if(GUILayout.Button ("Player"))
				{
					EventStatus.SelectedEventClass = GameEventClassType.player;
					EventStatus.OverviewData = null;
					EventStatus.Busy = false;
				}
				GUILayout.Box ("Alliance");
			}
			if(GUILayout.Button ("History"))
			{
				// History is cleared so the loading label shows until the OnEventHistory handler
				// stores the reply.
				EventStatus.HistoryRequest = this.Api.GetEventHistory();
				EventStatus.History = null;
			}
			GUILayout.EndHorizontal ();
			GUILayout.Space (10f);

			// The overview is requested lazily. Busy stops the request from being sent again on
			// every OnGUI pass until the handler stores data or the class changes.
			if(EventStatus.OverviewData == null)
			{
				if(!EventStatus.Busy)
				{
					EventStatus.Busy = true;
					this.Api.GetEventOverview(EventStatus.SelectedEventClass);
				}
				else
					GUILayout.Label ("GetEventOverview...");
			}
			else
			{
				foreach(GameEventOverviewData overview in EventStatus.OverviewData)
				{
					GUILayout.BeginHorizontal (new GUILayoutOption[0]);
					// Each entry is shown as upcoming (start in the future), over (end at or
					// before now) or running, with seconds computed the same way as the header.
					if(overview.Start > serverTime)
						GUILayout.Box (string.Format ("{0}@{1} Level:{2} Points:{3} starts in {4}s",
						                              overview.EventKey, overview.Id,
						                              overview.Level, overview.Points,
						                              (overview.Start - serverTime) / 1000));
					else if(overview.End <= serverTime)
						GUILayout.Box (string.Format ("{0}@{1} Level:{2} Points:{3} over since {4}s",
						                              overview.EventKey, overview.Id,
						                              overview.Level, overview.Points,
						                              (serverTime - overview.End) / 1000));
					else
						GUILayout.Box (string.Format ("{0}@{1} Level:{2} Points:{3} ends in {4}s",
						                              overview.EventKey, overview.Id,
						                              overview.Level, overview.Points,
						                              (overview.End - serverTime) / 1000));
					if(GUILayout.Button ("Highscore"))
					{
						EventStatus.Highscore = null;
						// Clearing Highscore while setting the request shows the loading label
						// until OnEventHighscore clears the request and fills the list.
						EventStatus.HighscoreRequest = this.Api.GetEventHighscore(overview.Id);
					}
					GUILayout.EndHorizontal();
				}
			}
		}
	}

    /// <summary>
    /// Typed in by the user and passed to FacebookConnect; not stored anywhere else here.
    /// </summary>
    string FB_access_token = string.Empty;

	void DoFacebook ()
	{
		GUILayout.Label("access token", new GUILayoutOption[0]);
        FB_access_token = GUILayout.TextField(FB_access_token);

        // Once connected, the id is shown instead of the Connect button.
        if (Api.IsFacebookConnected)
        {
            GUILayout.Box("FacebookId: " + Api.FacebookId, new GUILayoutOption[0]);
        }
        else if (GUILayout.Button("Connect", new GUILayoutOption[0]))
        {
            Api.FacebookConnect(FB_access_token);
        }
	}

	/// <summary>
	/// Null until the GIFTS panel is first drawn; creating it also triggers GetAllianceGifts, whose
	/// replies arrive through OnAllianceGiftReceived.
	/// </summary>
	System.Collections.Generic.List<AllianceGiftData> Gifts;
	bool DoGiftsInit;
	int GiftLevel;
	long GiftPoints;
	long GiftNext;

	void DoGifts ()
	{
		// Handlers are attached once. Gift data updates the level and points. Received gifts with
		// a null Id are skipped. Removal deletes every gift whose Id matches.
		if(!this.DoGiftsInit)
		{
			this.DoGiftsInit = true;
			this.Api.OnAllianceGiftData += delegate(int level, long points, long nextPoints)
			{
				this.GiftLevel = level;
				this.GiftPoints = points;
				this.GiftNext = nextPoints;
			};
			this.Api.OnAllianceGiftReceived += delegate(AllianceGiftData gift)
			{
				if(gift.Id != null)
					this.Gifts.Add(gift);
			};
			this.Api.OnAllianceGiftRemoved += delegate(string id)
			{
				this.Gifts.RemoveAll((AllianceGiftData obj) => obj.Id == id);
			};
		}
		// Kept separate from the init flag, so setting Gifts back to null would fetch the list
		// again without adding more handlers.
		if(Gifts == null)
		{
			Gifts = new System.Collections.Generic.List<AllianceGiftData>();
			this.Api.GetAllianceGifts();
		}
		GUILayout.Box(string.Format("Gifts: {0} GiftLevel:{1} Points:{2}/{3}", Api.GiftCount, this.GiftLevel, this.GiftPoints, this.GiftNext));
		GUILayout.Space(10f);

		long serverTime = Api.GetServerTime();

		if(Gifts != null)
		{
			foreach(AllianceGiftData gift in Gifts)
			{
				GUILayout.BeginHorizontal (new GUILayoutOption[0]);

				long expires = gift.Expires;
				// Expired gifts offer Clear for that one id; live gifts show seconds until Expires
				// and offer Claim.
				if(gift.IsExpired (serverTime))
				{
					GUILayout.Box (string.Format("Gift({0}) {1}:{2} (Expired!)", gift.Level, gift.Type, gift.Info), new GUILayoutOption[]{ GUILayout.Width(400f) });
					if(GUILayout.Button("Clear"))
						this.Api.ClearAllianceGifts (new string[]{gift.Id});
				}
				else
				{
					GUILayout.Box (string.Format("Gift({0}) {1}:{2} (Expires: {3}s)", gift.Level, gift.Type, gift.Info, (expires - serverTime) / 1000L), new GUILayoutOption[]{ GUILayout.Width(400f) });
					if(GUILayout.Button("Claim"))
						this.Api.ClaimAllianceGift (gift.Id);
				}

				GUILayout.EndHorizontal ();
			}
		}

		// Collects the ids of all gifts expired at this pass's server time and sends a single
		// clear call, only when at least one was found.
		if(GUILayout.Button ("Clear all expired gifts"))
		{
			System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
			foreach(AllianceGiftData gift in Gifts)
			{
				if(gift.IsExpired (serverTime))
					list2.Add (gift.Id);
 			}
			if(list2.Count > 0)
				this.Api.ClearAllianceGifts(list2.ToArray());
		}
	}
	/// <summary>
	/// Shows hero stats, skills and detention, plus rename and portrait controls. _HeroName is
	/// seeded from the hero's current name on first draw and is editable afterwards.
	/// </summary>
	void DoIncomingHero ()
	{
		if(this._HeroName == null)
			this._HeroName = Api.Hero.Name;

		GUILayout.BeginHorizontal (new GUILayoutOption[0]);
		GUILayout.Box (string.Format("'{0}'({1}) Level: {2} Points:{3}/{4}", Api.Hero.Name, Api.Hero.Portrait, Api.Hero.Level, Api.Hero.WantedPoints, Api.Hero.WantedCap), new GUILayoutOption[0]);
		GUILayout.Box (string.Format("XP: {0}/{1}", Api.Hero.LevelXp, Api.Hero.LevelCap), new GUILayoutOption[0]);
		GUILayout.Box ("Points: " + Api.Hero.Points, new GUILayoutOption[0]);
		GUILayout.Box (string.Format("Wanted: {0}", Api.Hero.Wanted), new GUILayoutOption[0]);
		GUILayout.Box ("Credits: " + Api.Credits, new GUILayoutOption[0]);
		GUILayout.EndHorizontal ();
		GUILayout.Label ("Skills", new GUILayoutOption[0]);
		foreach(System.Collections.Generic.KeyValuePair<string, int> current in Api.Hero.Skills)
		{
			GUILayout.Box(current.Key + " = " + current.Value, new GUILayoutOption[0]);
		}

		// While detained, shows seconds until DetainedUntil and offers speedups by item key.
		if(Api.HeroDetained)
		{
			GUILayout.Space (10f);
			GUILayout.Box (string.Format("DETAINED {0}s", (Api.Hero.DetainedUntil - Api.GetServerTime()) / 1000L));
			if(GUILayout.Button("Speedup 1m"))
				Api.SpeedupDetention ("speedUp1m");
			if(GUILayout.Button("Speedup 15m"))
				Api.SpeedupDetention ("speedUp15m");
		}
        
		GUILayout.BeginHorizontal (new GUILayoutOption[0]);
		_HeroUseCredits = GUILayout.Toggle(_HeroUseCredits, "Use credits", new GUILayoutOption[0]);
		_HeroName = GUILayout.TextField (_HeroName, new GUILayoutOption[0]);
		// Each button label shows how many of the needed item are in the inventory.
		// _HeroUseCredits is passed with each change so the change can be paid with credits.
		if (GUILayout.Button (string.Format("Rename x{0}", Api.GetInventoryItemCount("rename_hero"))))
			Api.ChangeHeroName (_HeroName, _HeroUseCredits);
		GUILayout.Space (20f);
		if (GUILayout.Button (string.Format("Portrait 0 x{0}", Api.GetInventoryItemCount("change_portrait"))))
			Api.ChangeHeroPortrait (0, _HeroUseCredits);
		if (GUILayout.Button (string.Format("Portrait 1 x{0}", Api.GetInventoryItemCount("change_portrait"))))
			Api.ChangeHeroPortrait (1, _HeroUseCredits);
		if (GUILayout.Button (string.Format("Portrait 2 x{0}", Api.GetInventoryItemCount("change_portrait"))))
			Api.ChangeHeroPortrait (2, _HeroUseCredits);
		GUILayout.EndHorizontal ();
	}

	/// <summary>
	/// Null until the HIGHSCORES panel is first drawn; creating it registers the personal high
	/// score handler once.
	/// </summary>
	ConnectionTestUI.HighScoresStruct HighScores;

	void DoHighScores ()
	{
		if(this.HighScores == null)
		{
			this.HighScores = new ConnectionTestUI.HighScoresStruct();
			this.Api.OnPersonalHighScore += delegate(string region, HighScoreRecord[] records)
			{
				this.HighScores.PersonalRecords = records;
				this.HighScores.PersonalRequesting = false;
			};
		}
		GUILayout.BeginHorizontal (new GUILayoutOption[0]);
		// Button is evaluated first, so it is always drawn. The type changes only if it differs,
		// and clearing Data makes the next lines fetch the new board.
		if(GUILayout.Button("Alliance") && this.HighScores.Type != HighScoreType.alliance)
		{
			this.HighScores.Type = HighScoreType.alliance;
			this.HighScores.Data = null;
			this.HighScores.Personal = false;
		}
		if(GUILayout.Button("Player") && this.HighScores.Type != HighScoreType.player)
		{
			this.HighScores.Type = HighScoreType.player;
			this.HighScores.Data = null;
			this.HighScores.Personal = false;
		}
		// Clears earlier personal records so a new request is sent below.
		if(GUILayout.Button("Personal"))
		{
			this.HighScores.PersonalRecords = null;
			this.HighScores.Personal = true;
		}
		GUILayout.EndHorizontal ();
		GUILayout.Space (10f);
		if(this.HighScores.Personal)
		{
			// The personal request is sent once. PersonalRequesting stays true until the handler
			// stores records.
			if(this.HighScores.PersonalRecords == null)
			{
				if(!this.HighScores.PersonalRequesting)
				{
					this.HighScores.PersonalRequesting = true;
					this.Api.GetPersonalHighScore();
				}
			}
		}
		else
		{
			// The board for the current Type and Region is fetched lazily and reused until a type
			// button clears it.
			if(this.HighScores.Data == null)
				this.HighScores.Data = this.Api.GetHighScore(this.HighScores.Type, this.HighScores.Region);
			
			// Refreshes at most once per 3000 ms of server time, even though OnGUI runs many times
			// per frame.
			if(this.Api.GetServerTime() - this.HighScores.LastRefresh > 3000L)
			{
				this.HighScores.LastRefresh = this.Api.GetServerTime();
				this.HighScores.Data.Refresh();
			}
			// The snapshot value is the age of the board data in seconds.
			GUILayout.Label(string.Format("Status: {0} Snapshot: {1}", this.HighScores.Data.Status, (this.Api.GetServerTime() - this.HighScores.Data.Snapshot) / 1000L));
			if(this.HighScores.Data.Records != null)
			{
				HighScoreRecord[] records = this.HighScores.Data.Records;
				for(int index = 0; index < records.Length; index++)
				{
					HighScoreRecord current = records[index];
					string text;
					// The player format uses {1} for the player name and {2} for the alliance. The
					// alliance format skips {1} and adds the member count as {6}.
					if(this.HighScores.Data.Type == HighScoreType.player)
						text = "#{0}[{4}] {1} ({2}) {3} {5}";
					else
						text = "#{0}[{4}] {2} {3} {5} M:{6}";
					// The rank change is LastPosition - Position, or 0 when LastPosition is
					// negative. From 5 to 3 it shows "+2", a drop shows the negative number, and 0
					// shows "--".
					long num = (current.LastPosition >= 0) ? ((long)current.LastPosition - (long)current.Position) : 0L;
					GUILayout.Box(string.Format(text, new object[]
					{
						current.Position,
						current.PlayerName,
						current.AllianceName,
						current.Power,
						(num > 0L)?("+" + num.ToString()):((num < 0L)?num.ToString():"--"),
						(current.DeltaPower > 0L)?("+" + current.DeltaPower):((current.DeltaPower < 0L)?current.DeltaPower.ToString():string.Empty),
						current.MemberCount
					}), new GUILayoutOption[0]);
				}
			}
		}
	}
	private bool _HospitalInit;
	private System.Collections.Generic.Dictionary<string, int> _HospitalInjured;
	/// <summary>
	/// Each injury notice fetches the injured list again. The reply's injured dictionary replaces
	/// _HospitalInjured, and recovering units are not kept.
	/// </summary>
	void DoHospital ()
	{
		if(!this._HospitalInit)
		{
			this.Api.OnAnybodyInjured += delegate(bool anybodyInjured)
			{
				this.Api.GetInjuredUnits();
			};
			this.Api.OnInjuredUnits += delegate(System.Collections.Generic.Dictionary<string, int> injuredUnits, System.Collections.Generic.Dictionary<string, int> recoveringUnits)
			{
				this._HospitalInjured = injuredUnits;
			};
			this._HospitalInit = true;
		}
		System.Collections.Generic.Dictionary<string, int> hospitalInjured = this._HospitalInjured;
		// A null or empty dictionary shows the all-fine label.
		if(hospitalInjured != null && hospitalInjured.Count > 0)
		{
			using(System.Collections.Generic.Dictionary<string, int>.Enumerator enumerator = hospitalInjured.GetEnumerator())
			{
				while(enumerator.MoveNext())
				{
					System.Collections.Generic.KeyValuePair<string, int> current = enumerator.Current;
					GUILayout.BeginHorizontal(new GUILayoutOption[0]);
					GUILayout.Box(string.Format("{0}x{1}", current.Key, current.Value), new GUILayoutOption[0]);
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			if(GUILayout.Button("Heal NOW", new GUILayoutOption[0]))
			{
				// Both heal buttons send the whole injured dictionary; the flag is true for the
				// instant heal.
				this.Api.RecoverUnits(this._HospitalInjured, true);
			}
			if(GUILayout.Button("Heal", new GUILayoutOption[0]))
			{
				this.Api.RecoverUnits(this._HospitalInjured, false);
			}
			GUILayout.EndHorizontal();
		}
		else
		{
			GUILayout.Label("Everybody is fine.", new GUILayoutOption[0]);
		}
	}

	private bool _IncomingInit;
	private System.Collections.Generic.Dictionary<string, IncomingTroops> _IncomingCollisions;
	/// <summary>
	/// Keeps a dictionary of colliding troops keyed by Id, maintained by collision begin and end
	/// events. The panel also lists incoming troops, guests and the player's own troops from Api.
	/// </summary>
	void DoIncomingCollisions ()
	{
		if(!this._IncomingInit)
		{
			this._IncomingCollisions = new System.Collections.Generic.Dictionary<string, IncomingTroops> ();

			// Set callback to listen to incoming troop collisions
			this.Api.IncomingCollisions.OnTroopsCollisionBegin += delegate (IncomingTroops troops)
			{
				// Indexer assignment adds a new entry or replaces one with the same Id, so
				// repeated begin events do not throw.
				this._IncomingCollisions[troops.Id] = troops;
			};
			// Remove those from the collections as soon as they're not colliding any longer
			this.Api.IncomingCollisions.OnTroopsCollisionEnd += delegate (IncomingTroops troops)
			{
				// Dictionary.Remove returns false for an unknown Id, so an end event without a
				// begin is harmless.
				this._IncomingCollisions.Remove (troops.Id);
			};

			this.Api.OnIncomingTroopsDetails += delegate(IncomingTroopsDetails details) {
				DisableLogging.Logger.Log("IncomingTroopsDetails " + details);
			};
			

			this._IncomingInit = true;
		}

		GUILayout.BeginHorizontal (new GUILayoutOption[0]);
		GUILayout.BeginVertical (new GUILayoutOption[0]);

		GUILayout.Label ("Incoming");
		// Incoming and Guests can be null; each list is drawn only when present.
		System.Collections.Generic.List<IncomingTroops> incomingTroops = Api.IncomingCollisions.Incoming;
		if(incomingTroops != null)
		{
			foreach(IncomingTroops trp in incomingTroops)
			{
				GUILayout.BeginHorizontal (new GUILayoutOption[0]);
				// T is the seconds until the troops' End time.
				GUILayout.Box (String.Format ("({0},{1}) {2}->{3} {4} T:{5}s", trp.X, trp.Y, trp.Type, trp.Intention, trp.Name, (trp.End - Api.GetServerTime ()) / 1000L));
				if(GUILayout.Button ("Details"))
					Api.GetIncomingTroopsDetails(trp.Id);
				GUILayout.EndHorizontal ();
			}
		}


		GUILayout.EndVertical ();


		GUILayout.BeginVertical (new GUILayoutOption[0]);
		GUILayout.Label ("Collisions");
		foreach (IncomingTroops trp in this._IncomingCollisions.Values)
		{
			GUILayout.BeginHorizontal (new GUILayoutOption[0]);
			GUILayout.Box (String.Format ("({0},{1}) {2}->{3} {4} {5}", trp.X, trp.Y, trp.Type, trp.Intention, trp.Id, trp.UnitCount));
			if(GUILayout.Button ("Recall"))
				Api.RecallCollidingTroops(trp.Id);
			GUILayout.EndHorizontal ();
		}
		GUILayout.EndVertical ();


		GUILayout.EndHorizontal ();


		GUILayout.BeginVertical (new GUILayoutOption[0]);
		GUILayout.Label ("Guests");
		incomingTroops = Api.IncomingCollisions.Guests;
		if(incomingTroops != null)
		{
			foreach(IncomingTroops trp in incomingTroops)
			{
				GUILayout.BeginHorizontal (new GUILayoutOption[0]);
				GUILayout.Box (String.Format ("({0},{1}) {2}->{3} {4} {5} ", trp.X, trp.Y, trp.Type, trp.Intention, trp.Name, trp.UnitCount));
				if(GUILayout.Button ("Details"))
					Api.GetIncomingTroopsDetails(trp.Id);
				GUILayout.EndHorizontal ();
			}
		}
		GUILayout.EndVertical ();

		GUILayout.BeginVertical (new GUILayoutOption[0]);
		GUILayout.Label ("Own Troops");
		foreach (PlayerTroops troops in Api.Troops.Values)
		{
			GUILayout.Box (String.Format ("({0},{1}) {2}->{3} {4}", troops.X, troops.Y, troops.Action, troops.Intention, troops.Id));
		}
		GUILayout.EndVertical ();
	}
	/// <summary>
	/// The header whose subject titles the bodies column.
	/// </summary>
	private MessageHeader SelectedHeader;
	bool HeadersLoading;
	/// <summary>
	/// Clicking a header clears Bodies and requests that message's bodies; the OnMessageBody
	/// handler appends them and sorts them at the end marker. Unread headers, with Read &lt;= 0,
	/// are prefixed "! ".
	/// </summary>
	void DoMessages ()
	{
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.BeginVertical ();
		GUILayout.Label ("Headers");
		foreach(MessageHeader header in Headers)
		{
			if(GUILayout.Button(((header.Read <= 0L)?"! ":"_ ") + header.Sender.Label + ": " + header.Subject))
			{
				SelectedHeader = header;
				Bodies.Clear ();
				Api.GetMessageBodies (header.Id, true);
			}
		}
		GUILayout.EndVertical ();
		GUILayout.BeginVertical ();
		GUILayout.Label (SelectedHeader != null ? SelectedHeader.Subject : "Bodies");
		foreach(MessageBody message in Bodies)
		{
			GUILayout.Box(message.Sender.Label + " \"" + message.Body + "\"");
		}
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal();
	}
	
	bool _HeroUseCredits;
	string _HeroName;

	private Vector2 ModifiersScrollPos;

	bool ModifiersInit;
	System.Collections.Generic.Dictionary<ModifierType, double> ServerModifiers;
	/// <summary>
	/// Compares each modifier's server value with the client total and its per-source parts.
	/// ServerModifiers starts as an empty dictionary, so lookups work before Fetch is pressed. The
	/// ServerModifiers event replaces the dictionary with the received one.
	/// </summary>
	void DoModifiers ()
	{
		if(!ModifiersInit)
		{
			ModifiersInit = true;
			ServerModifiers = new System.Collections.Generic.Dictionary<ModifierType, double>();
			CALTAVIA.Network.Messages.ServerModifiers.OnEvent += delegate(CALTAVIA.Network.Messages.ServerModifiers data) {
				ServerModifiers = data.Data.Modifiers;
			};
		}

		GUILayout.BeginHorizontal();
		GUILayout.Label(new GUIContent("key"), new[] { GUILayout.Width(250f) });
		GUILayout.Box(new GUIContent("server"), new[] { GUILayout.Width(50f) });
		GUILayout.Box(new GUIContent("total"), new[] { GUILayout.Width(50f) });
		GUILayout.Space(10f);
		GUILayout.Box(new GUIContent("Building"), new[] { GUILayout.Width(50f) });
		GUILayout.Box(new GUIContent("Research"), new[] { GUILayout.Width(50f) });
		GUILayout.Box(new GUIContent("Hero"), new[] { GUILayout.Width(50f) });
		GUILayout.Box(new GUIContent("Vip"), new[] { GUILayout.Width(50f) });
		GUILayout.Box(new GUIContent("Boost"), new[] { GUILayout.Width(50f) });
		GUILayout.Box(new GUIContent("Endgame"), new[] { GUILayout.Width(50f) });
		if(GUILayout.Button("Fetch", new GUILayoutOption[0]))
		{
			this.Api.Client.Send(new GetServerModifiers(Api.PlayerId));
		}
		GUILayout.EndHorizontal();

		this.ModifiersScrollPos = GUILayout.BeginScrollView (this.ModifiersScrollPos, new[] { GUILayout.ExpandWidth(true), GUILayout.ExpandWidth(true) });
		// Every ModifierType value gets a row. TryGetValue leaves serverMod at 0.0 when the server
		// sent none.
		foreach(ModifierType modifier in Enum.GetValues(typeof(ModifierType)))
		{
			double serverMod = 0.0;
			double totalMod = Api.Modifiers.GetModifier(modifier);
			ServerModifiers.TryGetValue(modifier, out serverMod);

			GUILayout.BeginHorizontal();
			// Rows where the server and total values differ are boxed instead of plain labels to
			// stand out.
			if(serverMod == totalMod) GUILayout.Label(modifier.ToString(), new[] { GUILayout.Width(250f) });
			else GUILayout.Box(modifier.ToString(), new[] { GUILayout.Width(250f) });
			GUILayout.Box(string.Format("{0}", serverMod), new[] { GUILayout.Width(50f) });
			GUILayout.Box(string.Format("{0}", totalMod), new[] { GUILayout.Width(50f) });
			GUILayout.Space(10f);
			GUILayout.Box(string.Format("{0}", Api.Modifiers.GetBuildingModifier(modifier, 0)), new[] { GUILayout.Width(50f) });
			GUILayout.Box(string.Format("{0}", Api.Modifiers.GetResearchModifier(modifier, 0)), new[] { GUILayout.Width(50f) });
			GUILayout.Box(string.Format("{0}", Api.Modifiers.GetHeroModifier(modifier, 0)), new[] { GUILayout.Width(50f) });
			GUILayout.Box(string.Format("{0}", Api.Modifiers.GetVipModifier(modifier, 0)), new[] { GUILayout.Width(50f) });
			GUILayout.Box(string.Format("{0}", Api.Modifiers.GetBoostModifier(modifier, 0)), new[] { GUILayout.Width(50f) });
			GUILayout.Box(string.Format("{0}", Api.Modifiers.GetEndgameModifier(modifier, 0)), new[] { GUILayout.Width(50f) });
			GUILayout.EndHorizontal();
		}
		GUILayout.EndScrollView();
	}

	/// <summary>
	/// Draws nothing until Api.Store is set. Refresh calls GetPaymentProducts.
	/// </summary>
	void DoPayment()
	{
		if(Api.Store != null)
		{
			long serverTime = Api.GetServerTime();

			GUILayout.BeginHorizontal();
			GUILayout.Box(string.Format("Expires: {0}s", (Api.Store.StoreExpires - Api.GetServerTime()) / 1000));
			if(GUILayout.Button("Refresh"))
			{
				Api.GetPaymentProducts();
			}
			GUILayout.EndHorizontal();

			foreach(PaymentProduct item in Api.Store.Products)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Box(item.display.slot.ToString(), new[] { GUILayout.Width(50f) });
				if(item.display.intervalHours > 0)
				{
					// Hours are converted to ms at 3,600,000 per hour, and the remainder repeats
					// each interval. With 24 h (86,400,000 ms) and 90,000,000 ms since validFrom,
					// the remainder is 3,600,000. That leaves 82,800,000 ms, or 82800 s.
					long duration = item.display.intervalHours * 3600000L;
					GUILayout.Box (string.Format("Expires in: {0}s ({1} ; {2})", (duration - ((serverTime - item.validFrom) % duration)) / 1000, item.validFrom, item.display.intervalHours));
				}
				else
					GUILayout.Box("Eternal");
				GUILayout.Box(item.key);
				// The price is divided by 100 for display, so 499 shows as 4.99 in the store
				// currency.
				if(GUILayout.Button(string.Format("Buy for {0} {1}", (float)item.currencies[Api.StoreCurrency] / 100f, Api.StoreCurrency), new[] { GUILayout.Width(150f) }))
				{
					Api.FakeIap(item.key);
				}
				GUILayout.EndHorizontal();
			}
		}
	}
	
	/// <summary>
	/// Set by the OnQuestComplete handler in Start; cleared by the OK button.
	/// </summary>
	System.Collections.Generic.IDictionary<ResourceType, int> QuestRewards;
	/// <summary>
	/// Shows the player and alliance quest packages side by side, then any rewards from the last
	/// completed quest.
	/// </summary>
	public void DoQuests ()
	{
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		GUILayout.Label("Player");
		this._DoQuestsPackage(QuestType.PlayerQuests, Api.PlayerQuests);
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label("Alliance");
		this._DoQuestsPackage(QuestType.AllianceQuests, Api.AllianceQuests);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.Space(8f);

		if(QuestRewards != null)
		{
			GUILayout.BeginVertical();
			GUILayout.Label("Rewards:");
			GUILayout.BeginHorizontal();
			foreach(KeyValuePair<ResourceType, int> element in QuestRewards)
			{
				GUILayout.Box(string.Format("{0} x{1}", element.Key, element.Value), new[] { GUILayout.ExpandWidth(false) });
			}
			GUILayout.EndHorizontal();
			if(GUILayout.Button("OK"))
				QuestRewards = null;
			GUILayout.EndVertical();
		}
	}

	/// <summary>
	/// The expiry is clamped at 0 seconds. While it is positive, a paid refresh is offered, keyed
	/// by quest type. At 0, RefreshQuests(null) is called on each pass until pkg.Updating turns
	/// true or Expires moves into the future.
	/// </summary>
	private void _DoQuestsPackage(QuestType type, GameApi.QuestPackage pkg)
	{
		GUILayout.BeginHorizontal();
		if(pkg.Updating)
		{
			GUILayout.Box("Updating");
		}
		else
		{
			long seconds = Math.Max(0L, (pkg.Expires - Api.GetServerTime()) / 1000L);
			GUILayout.Box(string.Format("Expires: {0}", seconds));
			if(seconds > 0L)
			{
				if(GUILayout.Button("Refresh NOW"))
				{
					this.Api.RefreshQuests(type == QuestType.PlayerQuests ? "daily_quest_refresh" : "alliance_quest_refresh");
				}
			}
			else
			{
				this.Api.RefreshQuests(null);
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(8f);

		// index counts positions in pkg.Quests and is passed to StartQuest and ClaimQuest, so
		// quests are addressed by list order.
		int index = 0;
		foreach(PlayerQuest quest in pkg.Quests)
		{
			GUILayout.BeginHorizontal();

			switch(quest.Status)
			{
			case QuestStatusType.NEW:
				GUILayout.Box(string.Format("{0} Quest ({1} Seconds)", quest.Rarity, quest.Duration));
				if(GUILayout.Button("Start"))
					this.Api.StartQuest(type, index);
				if(GUILayout.Button("Claim?"))
					this.Api.ClaimQuest(type, index);
				break;
			case QuestStatusType.RUNNING:
			{
				PlayerTask task = null;
				this.Api.Tasks.TryGetValue(quest.Task, out task);
				// Remaining time is (End - Speedup - now) / 1000, clamped at 0. End 120000,
				// Speedup 60000 and now 30000 give 30 s. Without a matching task, it shows 1.
				long counter = task == null ? 1L : Math.Max(0L, ((task.End - task.Speedup) - this.Api.GetServerTime()) / (long)1000);
				GUILayout.Box(string.Format("{0} Quest ({1} Seconds remaining)", quest.Rarity, counter));
				if(task != null)
				{
					if(GUILayout.Button("Speedup"))
						this.Api.SpeedUpTask(task.Id, "speedUp1m");
				}
				break;
			}
			case QuestStatusType.COMPLETED:
				GUILayout.Box(string.Format("{0} Quest (Complete)", quest.Rarity));
				if(GUILayout.Button("Claim"))
					this.Api.ClaimQuest(type, index);
				break;
			}

			GUILayout.EndHorizontal();
			index++;
		}
	}

	/// <summary>
	/// DoStoreInit guards the one-time handler registration. GetAllianceStoreRequest is the fetch
	/// currently awaited.
	/// </summary>
	bool DoStoreInit;
	int StoreCoins;
	int StoreSeconds;
	Dictionary<string, int> StoreItems;
	GetAllianceStore GetAllianceStoreRequest;
	
	void DoStore ()
	{
		if(!DoStoreInit)
		{
			this.DoStoreInit = true;
			this.Api.OnAllianceStoreData += delegate(int coins, Dictionary<string, int> storeItems)
			{
				this.StoreCoins = coins;
				this.StoreItems = storeItems;
			};
		}

		// The store is fetched only while no items are stored and no request is pending. A
		// finished request is dropped; if it brought no items, the next pass sends another.
		if(this.StoreItems == null && this.GetAllianceStoreRequest == null)
		{
			this.GetAllianceStoreRequest = this.Api.GetAllianceStore();
		}
		else if(this.GetAllianceStoreRequest != null && this.GetAllianceStoreRequest.Finished)
		{
			this.GetAllianceStoreRequest = null;
		}

		GUILayout.BeginHorizontal();
		GUILayout.Box(string.Format("Coins: {0}", StoreCoins));
		GUILayout.Box(string.Format("Loyalty: {0}", this.Api.Loyalty));
		// The field is parsed again each pass. Non-numeric text resets it to 0, and Math.Max keeps
		// negative input from reaching the credit calculation.
		if(!int.TryParse(GUILayout.TextField(this.StoreSeconds.ToString()), out this.StoreSeconds))
			this.StoreSeconds = 0;
		GUILayout.Label(string.Format("Seconds = {0} Credits", this.Api.GetCreditsForInstantBuy(Math.Max(0, this.StoreSeconds), new RequirementResult[0])));
		GUILayout.EndHorizontal();
		GUILayout.Space(10f);

		if(this.StoreItems != null)
		{
			foreach(KeyValuePair<string, int> element in StoreItems)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Box(element.Key, new[] { GUILayout.Width(200f) });
				int inventory = 0;
				this.Api.Inventory.TryGetValue(element.Key, out inventory);
				// Shows inventory count over stock. A negative stock value shows "-".
				GUILayout.Box(string.Format("{0} / {1}", inventory, element.Value >= 0 ? element.Value + string.Empty : "-"), new[] { GUILayout.Width(75f) });
				if(GUILayout.Button("Restock", new[] { GUILayout.ExpandWidth(false) }))
				{
					this.Api.RestockAllianceStore(element.Key, 1);
				}
				if(GUILayout.Button("Buy", new[] { GUILayout.ExpandWidth(false) }))
				{
					this.Api.BuyAllianceStore(element.Key, 1);
				}
				if(GUILayout.Button("Use", new[] { GUILayout.ExpandWidth(false) }))
				{
				}
				GUILayout.EndHorizontal();
			}
		}
	}
	
	/// <summary>
	/// Lists each task with seconds remaining after speedup, clamped at 0 as in quest tasks, and a
	/// one-minute speedup button. It then lists research entries.
	/// </summary>
	void DoTasks ()
	{
		long serverTime = this.Api.GetServerTime();
		foreach(PlayerTask task in this.Api.Tasks.Values)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Box(string.Format("{0} {1}s", task.Type, Math.Max(0L, ((task.End - task.Speedup) - serverTime) / (long)1000)));
			if(GUILayout.Button(string.Format("Shorten 1m x{0}", this.Api.GetInventoryItemCount("speedUp1m"))))
			{
				this.Api.SpeedupTask(task.Id, "speedUp1m");
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.Label("Research:");
		foreach(KeyValuePair<string, int> element in this.Api.Research)
		{
			GUILayout.Box(string.Format("{0} = {1}", element.Key, element.Value));
		}
	}
	void DoVip ()
	{
		GUILayout.Box(string.Format("VIP Level: {0} Points: {1} ({2})", this.Api.VipLevel, this.Api.VipPoints, this.Api.VipPointsTotal));
		GUILayout.Box(string.Format("Streak: {0} Next Points; {1}", this.Api.VipStreak, this.Api.VipStreakBonus));
		long serverTime = this.Api.GetServerTime();
		// The daily claim is available once server time reaches VipLoginTime; before that, the
		// wait is shown in seconds.
		if(this.Api.VipLoginTime > serverTime)
		{
			GUILayout.Box(string.Format("Wait {0}s", (this.Api.VipLoginTime - serverTime) / 1000L));
		}
		else if(GUILayout.Button("Claim!"))
		{
			this.Api.DailyLogin();
		}
		if(this.Api.VipActive)
		{
			GUILayout.Box(string.Format("VIP active {0}s", (this.Api.VipActiveTime - serverTime) / 1000L));
		}
		else
		{
			GUILayout.Box("Not active");
		}
	}

	/// <summary>
	/// World info is requested once. The handler is attached at the same moment and removes itself
	/// on the first reply. _WorldInfoRequest keeps the request from being sent again while waiting.
	/// </summary>
	void DoWorlds()
	{
		long serverTime = Api.GetServerTime();

		if(_WorldInfo == null && _WorldInfoRequest == null)
		{
			_WorldInfoRequest = Api.GetWorldInfo();
			Api.OnWorldInfo += Api_OnWorldInfo;
			GUILayout.Label("requesting..");
		}
		else if(_WorldInfo == null)
		{
			GUILayout.Label("requesting...");
		}
		else
		{
			int minAge = Api.GetMinimumWorldAge();

			if(this._WorldCooldown > serverTime)
			{
				GUILayout.Label(string.Format("Cooldown {0}s", (_WorldCooldown - serverTime) / 1000L));
			}
			else
			{
				GUILayout.Label("Cooldown ready!");
			}

			foreach(WorldStatus info in _WorldInfo)
			{
				// Age in whole days, with 86,400,000 ms per day: a world created 200,000,000 ms
				// ago is 2 days old.
				long age = (serverTime - info.Created) / (24L * 60L * 60L * 1000L);

				GUILayout.BeginHorizontal();
				// Population is shown times 100 as a percentage. Teleport is reported as allowed
				// when age is at least the minimum world age.
				GUILayout.Box(string.Format("{0} \"{1}\" - Age: {2} days - Population: {3}% full - can teleport to: {4}", info.Id, info.Name, age, info.Population * 100.0, age >= minAge));
				if(GUILayout.Button("Teleport"))
				{
					Api.TeleportToWorld(info.Id, true);
				}
				GUILayout.EndHorizontal();
			}
		}
	}

	/// <summary>
	/// Unsubscribes first, so later OnWorldInfo events no longer change the stored list. It then
	/// stores the cooldown and worlds and clears the pending request.
	/// </summary>
	private void Api_OnWorldInfo(WorldStatus[] worlds, long cooldown)
	{
		Api.OnWorldInfo -= Api_OnWorldInfo;
		_WorldCooldown = cooldown;
		_WorldInfo = worlds;
		_WorldInfoRequest = null;
	}

	/// <summary>
	/// Server time in ms until which a world teleport is on cooldown; DoWorlds compares it with the
	/// current server time.
	/// </summary>
	long _WorldCooldown;
	WorldStatus[] _WorldInfo;
	GetWorldInfo _WorldInfoRequest;
}
