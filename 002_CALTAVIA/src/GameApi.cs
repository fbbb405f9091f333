using DisableLogging;
using CALTAVIA;
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;


    public partial class GameApi : MonoBehaviour
    {
        /// <summary>
        /// This is an int count of achievement requests issued. Being an int, it wraps after
        /// 2,147,483,647 increments.
        /// </summary>
        private int _GetAchievementsIssued;

        /// <summary>
        /// Handlers marked DebuggerBrowsable Never are hidden from the debugger's variable view.
        /// Inspect their subscribers through the delegate itself when tracing notifications.
        /// </summary>
        public event AchievementsUpdatedHandler OnAchievementsUpdated;

        public event AchievementSuggestionHandler OnAchievementSuggestionChanged;

        public event AchievementUnlockedHandler OnAchievementUnlocked;

        /// <summary>
        /// This holds achievement data apart from the achievement notifications.
        /// </summary>
        private AchievementsData _NextAchievements;

        /// <summary>
        /// This holds the active skills as an array. The order of its elements comes from whatever
        /// code fills it.
        /// </summary>
        private ActiveSkill[] _ActiveSkillsByUnlocked;

        public event ActiveSkillUpdateHandler OnActiveSkillUpdated;

        /// <summary>
        /// These static arrays are public and mutable. Any writer changes the table for every
        /// instance at once, and a caller can replace the array reference outright.
        /// </summary>
        public static int[] RetentionGiftLevel = new int[] { 5, 10, 20, 35, 50 };

        private int _HelpRequests;

        /// <summary>
        /// This pairs with the help request count above. It holds one long per request, and the
        /// shown fields do not tie the array length to the count.
        /// </summary>
        private long[] _HelpRequestsExpiration;

        private int _Invitations;

        public event AllianceStatusHandler OnAllianceStatusChange;

        public event HelpRequestsHandler OnHelpRequestsChanged;

        public event AllianceDetailsHandler OnAllianceDetails;

        public event FindAllianceResultHandler OnFindAllianceResult;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AllianceStoreHandler OnAllianceStore;

        /// <summary>
        /// This field and LastAllianceLeaderName are separate public fields. Writers must set both
        /// for them to describe the same leader.
        /// </summary>
        public long LastAllianceLeaderId;

        public string LastAllianceLeaderName;

        /// <summary>
        /// This static table is shared by all instances. Readers depend on it being filled before
        /// the withdraw limit is looked up.
        /// </summary>
        private static int[] WITHDRAW_LIMITS = new int[] { 0, 250000, 500000 };

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<int> OnWithdrawLimitChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<int> OnWithdrawAmountChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<long> OnWithdrawResetChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<long[]> OnWithdrawIdsAdded;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<long[]> OnWithdrawIdsRemoved;

        /// <summary>
        /// This field is public and mutable. Replacing it does not raise any of the withdraw
        /// notifications above.
        /// </summary>
        public WithdrawData Withdraw;

        /// <summary>
        /// This bookmark is kept apart from the bookmark notifications above. The next field holds
        /// the time of the next check.
        /// </summary>
        private PlayerBookmark PveBookmark;

        /// <summary>
        /// This is a long point in time. When it is zero, any current time is already past it.
        /// </summary>
        private long NextBookmarkCheck;

        /// <summary>
        /// Boosts are kept in a List, so unlike buildings and tasks, nothing here stops the same
        /// boost from appearing twice.
        /// </summary>
        private List<PlayerBoost> _Boosts;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BuildingHandler OnBuildingAdded;

        /// <summary>
        /// Buildings are keyed by a long id, so an entry that arrives again with the same id
        /// replaces the earlier one instead of adding a second. The dirty flag below goes with this
        /// map.
        /// </summary>
        private Dictionary<long, PlayerBuilding> _Buildings;

        /// <summary>
        /// This flag belongs with the buildings map. When it is set, state computed from the
        /// buildings should be treated as out of date.
        /// </summary>
        private bool _BuildingsDirty;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NextFreeSpinHandler OnNextFreeSpin;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CasinoBoxHandler OnCasinoBox;

        private BadWordFilter BadWordFilter;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DialogChangeHandler OnDialogChange;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DiplomacyUpdateHandler OnDiplomacyUpdate;

        private bool _EndgameInit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EndgameHandler OnEndgame;

        /// <summary>
        /// This field is a long, so it is compared as a time value rather than used as a lock
        /// object.
        /// </summary>
        private long _CheckEndgameLocked;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StringPropertyChangedHandler OnEquipmentAdded;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StringPropertyChangedHandler OnEquipmentRemoved;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<string> OnEquipmentCrafted;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StringPropertyChangedHandler OnEquipmentChanged;

        /// <summary>
        /// This is twelve hours in milliseconds: 12 × 60 × 60 × 1000 = 43,200,000. The L suffix
        /// keeps the value a long, so sums with millisecond timestamps do not overflow int.
        /// </summary>
        public const long MS_12HOURS = 43200000L;

        /// <summary>
        /// This is the event schedule held as an array. When it is null, no schedule has been
        /// stored.
        /// </summary>
        private GameEventStatus.EventDataEntry[] _EventSchedule;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroSkillPointsHandler OnHeroSkillPoints;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroXpHandler OnHeroXp;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroXpHandler OnHeroXpGained;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroNameHandler OnHeroName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroSkillHandler OnHeroSkill;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroDetentionHandler OnHeroDetention;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroWantedHandler OnHeroWanted;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HeroDispatchedHandler OnHeroDispatched;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MostWantedHandler OnMostWanted;

        /// <summary>
        /// This is a scheduler keyed by long values, separate from the action scheduler used for
        /// general work.
        /// </summary>
        private FFScheduler<long> HeroDetentionOverScheduler;

        /// <summary>
        /// High scores are keyed by string, so each key maps to at most one HighScoreData.
        /// </summary>
        private Dictionary<string, HighScoreData> _HighScores;

        private static string[] FeatureIncomingCollisionIntents;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BlacklistUpdateHandler OnBlacklistUpdate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MessagesCountHandler OnMessagesCount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private MessageAnnouncementHandler OnMessageAnnouncement;

        /// <summary>
        /// This list is public, so other code can add or remove announcements directly, without
        /// raising OnMessageAnnouncement.
        /// </summary>
        public List<MessageAnnouncement> Announcements;

        private ModifierCache _Modifiers;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private OnlineStateChangeHandler OnOnlineStateChange;

        /// <summary>
        /// A HashSet holds each member id at most once. Adding an id that is already present
        /// changes nothing.
        /// </summary>
        private HashSet<long> MemberOnlineStateCache;

        /// <summary>
        /// As a const, this string is copied into every call site at compile time. Changing it only
        /// takes effect in code that is rebuilt.
        /// </summary>
        public const string StoreId = "Google";

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HandleStoreUpdate OnStoreUpdate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PollsHandler OnPolls;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<long> OnPollAnswered;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GenericHandler<string[]> OnPollIdsChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private QuestStatusHandle OnQuestStatus;

        /// <summary>
        /// MAP_WIDTH and MAP_HEIGHT are consts, so callers compiled against them embed the numbers
        /// directly. The map is twice as wide as it is tall, 768 × 384 = 294,912 cells. Code that
        /// turns a coordinate into a single index must use both values together.
        /// </summary>
        public const int MAP_WIDTH = 768;

        public const int MAP_HEIGHT = 384;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RemoteWorldsHandler OnRemoteWorlds;

        private RemoteWorldsContainer _RemoteWorlds;

        private int _UnreadReports;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ReportAddedHandler OnReportUpdated;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ResearchHandler OnResearch;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlayerTaskHandler OnTaskAdded;

        /// <summary>
        /// Tasks are keyed by a long id like buildings, so a repeated id overwrites the earlier
        /// task.
        /// </summary>
        private Dictionary<long, PlayerTask> _Tasks;

        private Titles CurrentTitles;

        private TitlesStatus.EventData TitlesStatus;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TitlePropertyChangedHandler OnTitleAssigned;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TitlePropertyChangedHandler OnTitleRemoved;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TitlePropertyChangedHandler OnTitleChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TitlePropertyChangedHandler OnTitlesStatusChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TroopsAddedHandler OnTroopsAdded;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TroopsUpdatedHandler OnTroopsUpdated;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private TroopsRemovedHandler OnTroopsRemoved;

        public static int[] VipPointsTable = new int[] { 0, 500, 1500, 3500, 7000, 12000, 20000, 35000, 60000, 100000, 150000 };

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private VipStreakHandler OnVipStreakChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private VipStreakHandler OnVipStreakClaimed;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private VipStreakHandler OnVipStreakReset;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private VipValueHandler OnVipPoints;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private VipValueHandler OnVipLevel;

        /// <summary>
        /// This is a float constant, so 3.8f is stored only approximately. Compare versions against
        /// this same constant rather than against a double literal or a parsed number, or equality
        /// checks can fail.
        /// </summary>
        public const float API_VERSION = 3.8f;

        /// <summary>
        /// This is a single static ResourceInfo shared by all instances.
        /// </summary>
        private static ResourceInfo _ResourceInfoVoid;

        /// <summary>
        /// This field is static, so one performance class applies to every instance.
        /// </summary>
        public static PerformanceClass DeviceClass;

        public FFClientConnectionWrapper Client;

        public ResourceSnapshotData ResourceSnapshot;

        private ConnectionStatusType _ConnectionStatus;

        /// <summary>
        /// This is a millisecond offset held as a long, in the same unit as MS_12HOURS. Keep any
        /// arithmetic that mixes it with timestamps in long.
        /// </summary>
        private long ServerTimeOffsetMillis;

        /// <summary>
        /// This is held as a double. Tick counts of present-day dates are larger than 2^53, so a
        /// double cannot hold every tick exactly. Treat values derived from it as approximate at
        /// the sub-millisecond level.
        /// </summary>
        public static double EpochTicks = 62135596800.0;

        private string _PlayerName;

        private AllianceStatus _Alliance;

        private long _UserId;

        private int _PreselectedGoalId = -1;

        private Dictionary<long, CALTAVIA.Network.Messages.Blacklist.BlockedMetaData> _Blacklist = new Dictionary<long, CALTAVIA.Network.Messages.Blacklist.BlockedMetaData>();

        public GameApiConfig Config = new GameApiConfig();

        private static readonly int[,] EquipmentSlotData = new int[,] { { 0, 1 }, { 1, 2 }, { 2, 3 }, { 3, 4 } };

        private static readonly int[,] CreditsForEqPoints = new int[,] { { 10, 100 }, { 50, 1000 }, { 250, 10000 } };

        private static readonly int[][] EquipmentRecycleData = new int[][] { new int[] { 10, 20, 40, 80, 160 }, new int[] { 20, 40, 80, 160, 320 }, new int[] { 40, 80, 160, 320, 640 } };

        private static readonly int[][] EquipmentBoostData = new int[][] { new int[] { 20, 40, 80, 160, 320 }, new int[] { 40, 80, 160, 320, 640 }, new int[] { 80, 160, 320, 640, 1280 } };

        private static readonly int[][] EquipmentUpgradeData = new int[][] { new int[] { 100, 5, 200, 10, 400, 20, 800, 40, 1600, 80 }, new int[] { 200, 10, 400, 20, 800, 40, 1600, 80, 3200, 160 }, new int[] { 400, 20, 800, 40, 1600, 80, 3200, 160, 6400, 320 } };

        private const long RetrieveIntervalMs = 24 * 60 * 60 * 1000L;

        private static readonly int[] EquipmentRetrievePoints = new int[] { 100, 200, 400, 800 };

        private PlayerStatus _PlayerStatus;

        private PlayerCity _PlayerCity;

        /// <summary>
        /// The inventory, cooldowns and units maps are keyed by string. Lookups are case-sensitive
        /// under the default comparer, and indexing a missing key throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, int> _Inventory;

        /// <summary>
        /// Cooldown values are longs, in keeping with the millisecond timestamps used elsewhere in
        /// this class.
        /// </summary>
        private Dictionary<string, long> _Cooldowns;

        private Dictionary<string, int> _Units;

        private TimeSampler TimeSampler;

        /// <summary>
        /// This field holds the most recent credentials as a string in memory for the life of the
        /// instance.
        /// </summary>
        private string RecentCredentials;

        /// <summary>
        /// This keeps a reference to the running snapshot coroutine, so that the same coroutine can
        /// later be stopped by that reference.
        /// </summary>
        private IEnumerator ResourceSnapshotCoroutine;

        /// <summary>
        /// This scheduler holds Actions to run later. Work queued here runs on whatever thread
        /// drives the scheduler.
        /// </summary>
        private FFScheduler<Action> Scheduler;

        /// <summary>
        /// This field is static, unlike the other handlers. Subscribers are therefore shared across
        /// every GameApi instance and stay attached after an instance is destroyed, until they are
        /// removed.
        /// </summary>
        /// <summary>
        /// This is a long time value of the last ping, in the same unit as the other long
        /// timestamps here.
        /// </summary>
        private long LastPing;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ShieldHandler OnShield;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangeHandler OnPlayerPropertyChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangeHandler OnCityPropertyChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangeHandler OnInventoryChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangeHandler OnCooldownsChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LongPropertyChangeHandler OnLongPropertyChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RewardsHandler OnRewards;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StringPropertyChangedHandler OnPlayerNameChanged;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StringPropertyChangedHandler OnPlayerStringPropertyChanged;

        /// <summary>
        /// Both caches use int arrays as entries. Arrays compare by reference, so two arrays with
        /// equal contents are still different entries.
        /// </summary>
        private List<int[]> _CACHED_SPEEDUPS;

        /// <summary>
        /// The string key picks a list of int arrays. A missing key throws on indexer access, so
        /// use TryGetValue where absence is possible.
        /// </summary>
        private Dictionary<string, List<int[]>> _CACHED_ITEMS;
    }
