/*
 * Drives the world-map info box for whatever tile or troop is selected. Selection, tile,
 * troop-state and endgame events all funnel into SetInfo, which resets the panel and rebuilds the
 * title, subtitle, level, coordinates and description lines. When troop or player details are not
 * yet loaded, it shows "Loading...", sends a request and records the requested id. The matching
 * reply is stored and SetInfo runs again, which consumes it and clears it at the end. Update then
 * animates the resource count for occupied resource tiles and the progress of endgame goals. Start
 * subscribes to the events and OnDestroy removes the same handlers and resets the static state.
 */
using CALTAVIA;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using DisableLogging;
using UnityEngine;

public class UIWorldInfoBox : MonoBehaviour
{
    public UILabel CoordX;
    public UILabel CoordY;
    public UILabel Level;
    public UILabel LabelTitle;
    public UILabel LabelSubTitle;
    public UILabel AdditionalDescriptionLabel;
    public UILabel ServerId;
    public GameObject Coords;
    public Color ColorEnemy;
    public Color ColorAlliance;
    public Color ColorSelf;
    public Color ColorPve;
    public Color ColorGrey;
    public Color ColorEndgame;
    public Color ColorIntruder = new Color(1f, 0f, 0.75f);
    public UISprite ResourceIcon;
    public UIDiplomacyIcon DiplomacyIcon;
    public UIWorldInfoBoxImage InfoImage;
    /// <summary>
    /// Filled from the matching player reply; RequestPlayerDetails resets it with an empty Name and
    /// OnDestroy resets it to default.
    /// </summary>
    public static CachedPlayerInfo CachedPlayerHelpCapacity;
    public ITileInfoProvider CurrentInfo;
    public int CurrentX;
    public int CurrentY;
    public string CurrentOwnerName;
    public UIWorldInfoBox Instance;
    /// <summary>
    /// Copy of LabelTitle's text, taken at the end of every SetInfo.
    /// </summary>
    public static string CurrentInfoTitle;
    /// <summary>
    /// Zeroed at the start of each SetInfo and in OnDestroy; only WritePlayerInfo sets it to a
    /// player's power.
    /// </summary>
    public static long LastPowerValueReceived;
    /// <summary>
    /// Ids of the pending requests; replies carrying any other id are ignored by OnTroopsInfo and
    /// OnPlayerInfo.
    /// </summary>
    private string RequestedTroopsId;
    private long RequestedPlayerId;
    /// <summary>
    /// The provider that replies re-render through SetInfo(Info); set together with CurrentInfo,
    /// but OnDestroy clears only CurrentInfo.
    /// </summary>
    private ITileInfoProvider Info;
    /// <summary>
    /// Each reply lives only until the end of the next SetInfo, which nulls both fields.
    /// </summary>
    private TroopsInfo.EventData TroopDataReceived;
    private PlayerInfo.EventData PlayerDataReceived;
    /// <summary>
    /// Snapshot used by Update's interpolation; all three are set only when an idling troop's
    /// details were at hand during SetInfo, and are cleared at the start of each tile or troop
    /// render.
    /// </summary>
    private ClickableWorldBuilding CurrentWorldBuilding;
    private MapTroop CurrentMapTroop;
    private TroopsInfo.EventData CurrentTroopsInfo;
    /// <summary>
    /// -1 means no endgame goal; for EndgameGoal tiles SetInfo takes it from the provider's
    /// GetLevel().
    /// </summary>
    private int GoalId;
    /// <summary>
    /// Route from a resource tile to the junkyard that influences it; cleared on Hide and at the
    /// start of each SetInfo.
    /// </summary>
    private FFPath Path;
    public GameObject TrailPrefab;
	public UITable Table;
    public GameObject ProgressBar;
    public GameObject Info1;
    public UISprite ProgressSprite;
    public UILabel ProgressLabel;

	private void Awake()
	{
		this.Instance = this;
	}
		
	private void Start()
	{
		// Fully transparent white, so the box's own sprite starts invisible.
		base.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
        // Each subscription here has a matching removal in OnDestroy; removal works because the
        // new delegate has the same target and method.
        GameApi.Instance.OnTroopsInfo += new GameApi.TroopsInfoHandler(OnTroopsInfo);
        GameApi.Instance.OnPlayerInfo += new GameApi.PlayerInfoHandler(OnPlayerInfo);
        GameApi.Instance.OnResourceInfo += new GameApi.ResourceInfoHandler(OnResourceInfo);
        UIWorldMapHandler.OnSelectionChanged += new UIWorldMapHandler.SelectionChangedHandler(OnSelectionChanged);
        WorldMap.OnSelectedTileChanged += new WorldMap.TileChangedHandler(this.SetInfo);
        WorldMapTroops.OnMapTroopStateChanged += new WorldMapTroops.MapTroopStateChangedHandler(OnMapTroopStateChanged);
        GameApi.Instance.OnEndgameGoalUpdated += new GameApi.EndgameHandler(OnEndgameGoalUpdated);
	}

	private void OnDestroy()
	{
		GameApi.Instance.OnTroopsInfo -= new GameApi.TroopsInfoHandler(this.OnTroopsInfo);
		GameApi.Instance.OnPlayerInfo -= new GameApi.PlayerInfoHandler(this.OnPlayerInfo);
		GameApi.Instance.OnResourceInfo -= new GameApi.ResourceInfoHandler(this.OnResourceInfo);
		UIWorldMapHandler.OnSelectionChanged -= new UIWorldMapHandler.SelectionChangedHandler(this.OnSelectionChanged);
		WorldMap.OnSelectedTileChanged -= new WorldMap.TileChangedHandler(this.SetInfo);
		WorldMapTroops.OnMapTroopStateChanged -= new WorldMapTroops.MapTroopStateChangedHandler(this.OnMapTroopStateChanged);
		GameApi.Instance.OnEndgameGoalUpdated -= new GameApi.EndgameHandler(this.OnEndgameGoalUpdated);
		// Statics outlive this component, so they are reset here so a later box does not start
		// from stale values.
		CachedPlayerInfo cachedPlayerInfo = default(CachedPlayerInfo);
		UIWorldInfoBox.CachedPlayerHelpCapacity = cachedPlayerInfo;
		this.CurrentInfo = null;
		this.CurrentX = -1;
		this.CurrentY = -1;
		this.CurrentOwnerName = string.Empty;
		UIWorldInfoBox.LastPowerValueReceived = 0L;
	}

    private void OnEndgameGoalUpdated(EndgameGoal newValue, EndgameGoal oldValue)
    {
        // Re-renders only when a building is selected and the updated goal sits on the selected
        // coordinates.
        if(UIWorldMapHandler.SelectedBuilding!=null && UIWorldMapHandler.CurrentX==newValue.X && UIWorldMapHandler.CurrentY==newValue.Y)
            SetInfo(UIWorldMapHandler.SelectedBuilding);
    }

	private void OnMapTroopStateChanged(MapTroop mapTroop, ActionType oldState)
	{
		// Refreshes when the changed troop is the selection itself, or when it starts or ends its
		// move on the selected tile.
		if (UIWorldMapHandler.SelectedTroop == mapTroop)
		{
			this.SetInfo(UIWorldMapHandler.CurrentInfo);
		}
		else if (UIWorldMapHandler.IsSelected && mapTroop.IsStartOrDestination(UIWorldMapHandler.CurrentX, UIWorldMapHandler.CurrentY))
		{
			this.SetInfo(UIWorldMapHandler.CurrentInfo);
		}
	}

	private void OnPlayerInfo(PlayerInfo.EventData data)
	{
		// Only the reply to the latest request counts; SetInfo(Info) then renders with the reply
		// available and clears it again.
		if (this.RequestedPlayerId == data.Id)
		{
			this.PlayerDataReceived = data;
			CachedPlayerInfo cachedPlayerInfo = default(CachedPlayerInfo);
			cachedPlayerInfo.Name = data.Name;
			cachedPlayerInfo.HelpCapacityMax = data.GuestCapacityMax;
			cachedPlayerInfo.HelpCapacity = data.GuestCapacity;
			UIWorldInfoBox.CachedPlayerHelpCapacity = cachedPlayerInfo;
			this.SetInfo(this.Info);
		}
	}
		
	private void OnTroopsInfo(TroopsInfo.EventData info)
	{
		if (this.RequestedTroopsId == info.Id)
		{
			this.TroopDataReceived = info;
			this.SetInfo(this.Info);
		}
	}

	private void OnResourceInfo(ResourceInfo.EventData info)
	{
		// Replaces the description with a single last-raid line only for the tile being shown and
		// only when LastId is positive; the table is repositioned either way.
		if (this.CurrentX == info.X && this.CurrentY == info.Y && info.LastId > 0L)
		{
			this.AdditionalDescriptionLabel.text = string.Empty;
			this.AdditionalDescriptionLabel.gameObject.SetActive(true);
			this.AddDescriptionLine(GarnetecLocalization.GetFormattedValue("ui.info_last_raid", new object[]
			{
				info.LastName
			}));
		}
		this.Table.Reposition();
	}
		
	private void RequestTroopsDetails(string id)
	{
		// Cleared first so the view keeps showing "Loading..." until the matching reply arrives.
		this.TroopDataReceived = null;
		this.RequestedTroopsId = id;
		GameApi.Instance.GetTroopsInfo(id);
	}

	private void RequestPlayerDetails(long id)
	{
		// Readers see an empty Name until the reply for this id replaces the cached info.
		UIWorldInfoBox.CachedPlayerHelpCapacity = new CachedPlayerInfo
		{
			Name = string.Empty
		};
		this.PlayerDataReceived = null;
		this.RequestedPlayerId = id;
		GameApi.Instance.GetPlayerInfo(id);
	}

	private void AddDescriptionLine(string text, Color color)
	{
		this.AddDescriptionLine(text.BBCodeColorize(color));
	}

	private void AddDescriptionLine(string text)
	{
		// Adds a newline only between lines: appending "A" then "B" to an empty label gives
		// "A\nB".
		if (this.AdditionalDescriptionLabel.text != string.Empty)
		{
			UILabel additionalDescriptionLabel = this.AdditionalDescriptionLabel;
			additionalDescriptionLabel.text += "\n";
		}
		UILabel additionalDescriptionLabel2 = this.AdditionalDescriptionLabel;
		additionalDescriptionLabel2.text += text;
		// Refreshes anchors so layout follows the new text height.
		this.AdditionalDescriptionLabel.UpdateAnchors();
	}

	/// <summary>
	/// Writes up to three lines from the troop reply: the owner's name when showPlayerName is true,
	/// colored intruder, self, alliance or enemy in that order of checks; then the alliance name in
	/// grey unless the troop is an intruder; then the power value. Callers that pass false put the
	/// name in the subtitle themselves.
	/// </summary>
	private void WriteTroopInfo(bool showPlayerName = true)
	{
		if (this.TroopDataReceived != null)
		{
			if (showPlayerName)
			{
				if (this.TroopDataReceived.IsIntruder())
				{
					this.AddDescriptionLine(GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name"), this.ColorIntruder);
				}
				else if (this.TroopDataReceived.PlayerId == GameApi.Instance.PlayerId)
				{
					this.AddDescriptionLine(this.TroopDataReceived.PlayerName, this.ColorSelf);
				}
				else if (GameApi.Instance.Alliance != null && this.TroopDataReceived.AllianceId == GameApi.Instance.Alliance.Id)
				{
					this.AddDescriptionLine(this.TroopDataReceived.PlayerName, this.ColorAlliance);
				}
				else
				{
					this.AddDescriptionLine(this.TroopDataReceived.PlayerName, this.ColorEnemy);
				}
			}
			if (!string.IsNullOrEmpty(this.TroopDataReceived.AllianceName) && !this.TroopDataReceived.IsIntruder())
			{
				this.AddDescriptionLine(this.TroopDataReceived.AllianceName, this.ColorGrey);
			}
			this.AddDescriptionLine(GarnetecLocalization.GetFormattedValue("ui.info_respect", new object[]
			{
				this.TroopDataReceived.Power.Currency()
			}), this.ColorGrey);
		}
		else
		{
			this.AddDescriptionLine("Loading...", this.ColorGrey);
		}
	}

    /// <summary>
    /// With a goal id, shows the level only while the goal is OCCUPIED, then the owner name colored
    /// by alliance match, then a state line whose key is "ui.endgame_state_" plus the state's enum
    /// name.
    /// </summary>
    private void WriteGoalInfo()
    {
        if (this.GoalId != -1)
        {
            EndgameGoal goal = GameApi.Instance.GetEndgameGoal(this.GoalId);
            if (goal.CurrentState(GameApi.Instance.GetServerTime()) == EndgameGoal.EndgameStateType.OCCUPIED)
            {
                this.Level.text = GarnetecLocalization.GetFormattedValue("ui.info_level", new object[]
	    		{
		    		goal.Level
			    });
            }
			if (GameApi.Instance.Alliance != null && goal.Owner == GameApi.Instance.Alliance.Id)
			{
				this.AddDescriptionLine(goal.OwnerName, this.ColorAlliance);
			}
			else
			{
				this.AddDescriptionLine(goal.OwnerName, this.ColorEnemy);
			}
			this.AddDescriptionLine(GarnetecLocalization.GetFormattedValue("ui.endgame_state_" + goal.CurrentState(GameApi.Instance.GetServerTime()).ToString()), this.ColorGrey);
			return;
		}
		this.AddDescriptionLine("Loading...", this.ColorGrey);
	}

	/// <summary>
	/// Unlike WriteTroopInfo, the name goes into the subtitle with a diplomacy icon, and the
	/// player's power is also published to LastPowerValueReceived.
	/// </summary>
	private void WritePlayerInfo(bool showPlayerName = true)
	{
		if (this.PlayerDataReceived != null)
		{
			if (showPlayerName)
			{
				if (this.PlayerDataReceived.IsIntruder())
				{
					this.SetTypeLabel(GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name"), this.ColorIntruder, false, DiplomacyStatusType.NONE);
				}
				else if (this.PlayerDataReceived.Id == GameApi.Instance.PlayerId)
				{
					this.SetTypeLabel(this.PlayerDataReceived.Name, this.ColorSelf, false, DiplomacyStatusType.NONE);
				}
				else if (GameApi.Instance.Alliance != null && this.PlayerDataReceived.AllianceId == GameApi.Instance.Alliance.Id)
				{
					this.SetTypeLabel(this.PlayerDataReceived.Name, this.ColorAlliance, false, GameApi.Instance.GetDiplomacyStatus(this.PlayerDataReceived.AllianceId));
				}
				else
				{
					this.SetTypeLabel(this.PlayerDataReceived.Name, this.ColorEnemy, false, GameApi.Instance.GetDiplomacyStatus(this.PlayerDataReceived.AllianceId));
				}
			}
			if (!string.IsNullOrEmpty(this.PlayerDataReceived.AllianceName) && !this.PlayerDataReceived.IsIntruder())
			{
				this.AddDescriptionLine(this.PlayerDataReceived.AllianceName, this.ColorGrey);
			}
			UIWorldInfoBox.LastPowerValueReceived = this.PlayerDataReceived.Power;
			this.AddDescriptionLine(GarnetecLocalization.GetFormattedValue("ui.info_respect", new object[]
			{
				this.PlayerDataReceived.Power.Currency()
			}), this.ColorGrey);
			return;
		}
		this.AddDescriptionLine("Loading...", this.ColorGrey);
	}

	/// <summary>
	/// Only reverses the tween and removes the trail; Info and the other selection fields stay as
	/// they are.
	/// </summary>
	public void Hide()
	{
		base.GetComponent<UITweenGroup>().PlayReverse();
		this.Path = null;
        this.TrailPrefab.SetActive(false);
	}

	/// <summary>
	/// Resource values are centered and everything else left-aligned; the diplomacy status is
	/// written on every call, so the NONE default clears any icon from the previous selection.
	/// </summary>
	public void SetTypeLabel(string text, Color color, bool isResource = false, DiplomacyStatusType diplomacyStatus = DiplomacyStatusType.NONE)
	{
		if (isResource)
		{
			this.LabelSubTitle.alignment = NGUIText.Alignment.Center;
		}
		else
		{
			this.LabelSubTitle.alignment = NGUIText.Alignment.Left;
		}
		this.DiplomacyIcon.Status = diplomacyStatus;
		this.LabelSubTitle.text = text;
		this.LabelSubTitle.color = color;
	}

	/// <summary>
	/// Placeholder while details load; leaves alignment and the diplomacy icon as the previous call
	/// set them.
	/// </summary>
	public void SetTypeLabel()
	{
		this.LabelSubTitle.text = "Loading...";
        this.LabelSubTitle.color = Color.white;
	}
		
    private void OnSelectionChanged(ITileInfoProvider info, ITileInfoProvider infoOld)
    {
		// A null selection means nothing is selected, so the box is hidden instead of rendered.
		if (info == null)
		{
			this.Hide();
			return;
		}
		this.SetInfo(info);
    }
	
    public void SetInfo(ITileInfoProvider info)
    {
		// Resets per-selection state before rendering: owner name, goal id, published power, trail
		// and progress bar.
		this.CurrentInfo = info;
		this.Info = info;
		this.CurrentOwnerName = string.Empty;
		this.GoalId = -1;
		UIWorldInfoBox.LastPowerValueReceived = 0L;
		this.Path = null;
        this.TrailPrefab.SetActive(false);
        this.ProgressBar.SetActive(false);
		// Plays the show tween only if it has not already reached its end state, so re-renders do
		// not restart it.
		if (!base.GetComponent<UITweenGroup>().EndState)
		{
			base.GetComponent<UITweenGroup>().Play();
		}
		this.InfoImage.ShowImage(info);
        // Provisional; the final visibility of Info1 is set again at the end of this method from
        // the resource icon and subtitle.
        Info1.SetActive(FFFeatures.IsFeatureEnabled(FFFeatures.FeatureType.EQUIPMENT) && info.GetTileType() == TileType.Junkyard);
		// Tiles carry coordinates and a tile type; troops take the else branch and hide the
		// coordinates.
		if (!info.IsTroop())
		{
			this.CurrentX = info.GetX();
			this.CurrentY = info.GetY();
			// A troop idling on the tile switches the text to camping or occupation details for
			// that troop.
			MapTroop idlingTroopOnCoord = WorldMapTroops.GetIdlingTroopOnCoord(this.CurrentX, this.CurrentY);
			this.Coords.SetActive(true);
			this.SetTypeLabel(string.Empty, Color.white);
			this.AdditionalDescriptionLabel.text = string.Empty;
			this.ResourceIcon.enabled = false;
			// EndgameGoal tiles get their level from WriteGoalInfo instead, and only while
			// occupied.
			if (info.GetLevel() > 0 && info.GetTileType() != TileType.EndgameGoal)
			{
				this.Level.text = GarnetecLocalization.GetFormattedValue("ui.info_level", new object[]
	    		{
		    		info.GetLevel()
			    });
			}
			else
			{
				this.Level.text = string.Empty;
			}
			this.CurrentMapTroop = null;
			this.CurrentWorldBuilding = null;
			this.CurrentTroopsInfo = null;
			TileType tileType = info.GetTileType();
			switch (tileType)
			{
				case TileType.Empty:
				case TileType.Neutral:
				// The title key is built from the enum name, e.g. Neutral gives
				// "ui.selected_Neutral".
				if (idlingTroopOnCoord == null)
				{
					this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_" + tileType.ToString());
					this.LabelTitle.color = Color.white;
				}
				else if (idlingTroopOnCoord.IsMine)
				{
					this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_mine_camping");
					this.LabelTitle.color = this.ColorSelf;
					// False because the owner's name goes into the subtitle below rather than the
					// description.
					this.WriteTroopInfo(false);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.CurrentOwnerName = this.TroopDataReceived.PlayerName;
						this.SetTypeLabel(this.TroopDataReceived.PlayerName, this.ColorSelf, false, DiplomacyStatusType.NONE);
					}
				}
				else if (idlingTroopOnCoord.IsAllied)
				{
					this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_allied_camping");
					this.LabelTitle.color = this.ColorAlliance;
					this.WriteTroopInfo(false);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.CurrentOwnerName = this.TroopDataReceived.PlayerName;
						this.SetTypeLabel(this.TroopDataReceived.PlayerName, this.ColorAlliance, false, DiplomacyStatusType.NONE);
					}
				}
				else
				{
					this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_enemy_camping");
					this.LabelTitle.color = this.ColorEnemy;
					this.WriteTroopInfo(false);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else if (this.TroopDataReceived.IsIntruder())
					{
						this.CurrentOwnerName = GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
						this.SetTypeLabel(this.CurrentOwnerName, this.ColorIntruder, false, DiplomacyStatusType.NONE);
					}
					else
					{
						this.CurrentOwnerName = this.TroopDataReceived.PlayerName;
						this.SetTypeLabel(this.CurrentOwnerName, this.ColorEnemy, false, GameApi.Instance.GetDiplomacyStatus(this.TroopDataReceived.AllianceId));
					}
				}
				// When the troop reply arrives, OnTroopsInfo re-enters SetInfo and the branches
				// above take their reply-present path.
				if (idlingTroopOnCoord != null && this.TroopDataReceived == null)
				{
					DisableLogging.Logger.Log("Request troop details on empty tile.", new object[0]);
					this.RequestTroopsDetails(idlingTroopOnCoord.TroopsId);
				}
				break;
				case TileType.Resource:
				case TileType.Junkyard:
				case TileType.Package:
				case TileType.PveAllianceDefeated:
				if (tileType == TileType.Resource)
				{
					// Draws a trail to the first junkyard that influences this tile; the break
					// ends only the loop.
					foreach (Junkyard junkyard in GameApi.Instance.Junkyards)
					{
						if (junkyard.IsInfluenced(this.CurrentX, this.CurrentY))
						{
                            this.Path = new FFPath(GameObject.Find("FFDrivingGrid").GetComponent<FFDrivingGrid>().GetPath(this.CurrentX, this.CurrentY, junkyard.X, junkyard.Y), -19f);
							this.TrailPrefab.GetComponent<FFPathMesh>().Path = this.Path;
                            this.TrailPrefab.GetComponent<FFPathMesh>().Render();
                            this.TrailPrefab.SetActive(true);
							break;
						}
					}
                }
                else if (tileType == TileType.Junkyard)
                {
                    this.ProgressBar.SetActive(true);
                    var junkyard = (ClickableWorldBuilding)info;
                    // E.g. Units 30 and UnitsMax 120 give fill 0.25 and "30 / 120"; UnitsMax 0
                    // shows a full bar and the max-level text instead of dividing.
                    if (junkyard.UnitsMax > 0)
                    {
                        this.ProgressSprite.fillAmount = (float)junkyard.Units / (float)junkyard.UnitsMax;
                        this.ProgressLabel.text = string.Format("{0} / {1}", junkyard.Units, junkyard.UnitsMax);
                    }
                    else
                    {
                        this.ProgressSprite.fillAmount = 1;
                        this.ProgressLabel.text = GarnetecLocalization.GetFormattedValue("ui.junkyard.maxlevel");
                    }
				}
				// Packages show no resource icon.
				this.ResourceIcon.enabled = (tileType != TileType.Package);
				this.ResourceIcon.spriteName = UIDefinitions.GetResourceIcon(info.GetResourceType());
				// PveAllianceDefeated reuses the PveAlliance key, giving
				// "ui.selected_PveAlliance_" followed by the resource type.
				this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_" + ((tileType != TileType.PveAllianceDefeated) ? tileType : TileType.PveAlliance).ToString() + "_" + info.GetResourceType());
				this.LabelTitle.color = Color.white;
                if (tileType != TileType.Package)
                {
                    // Non-package tiles show their power-or-resources number; packages show a
                    // label chosen by their level.
                    this.SetTypeLabel(info.GetPowerOrResources().Number(), Color.white, true);
                }
                else
                {
                    var packageKey = "ui.package_level_" + ((info as ClickableWorldBuilding).Level);
                    var packageLabel = GarnetecLocalization.GetFormattedValue(packageKey);
                    this.SetTypeLabel(packageLabel,
                        Color.white, true);
                }
                
				// Junkyards replace that number with the junk it converts to, floored.
				if (tileType == TileType.Junkyard)
                {
                    this.SetTypeLabel(Mathf.FloorToInt(GameApi.Instance.GetJunkForResource(this.Info.GetResourceType(), info.GetPowerOrResources())).Number(), Color.white, true);
				}
				// With no troop here, the resource info request can add a last-raid line through
				// OnResourceInfo.
				if (idlingTroopOnCoord == null)
				{
					GameApi.Instance.GetResourceInfo(info.GetX(), info.GetY());
				}
				else if (idlingTroopOnCoord.IsMine)
				{
					this.WriteTroopInfo(true);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						// Setting all three enables the live capacity countdown in Update.
						this.CurrentMapTroop = idlingTroopOnCoord;
						this.CurrentWorldBuilding = (info as ClickableWorldBuilding);
						this.CurrentTroopsInfo = this.TroopDataReceived;
					}
				}
				else if (idlingTroopOnCoord.IsAllied)
				{
					this.WriteTroopInfo(true);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.CurrentMapTroop = idlingTroopOnCoord;
						this.CurrentWorldBuilding = (info as ClickableWorldBuilding);
						this.CurrentTroopsInfo = this.TroopDataReceived;
					}
				}
				else
				{
					this.WriteTroopInfo(true);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.CurrentMapTroop = idlingTroopOnCoord;
						this.CurrentWorldBuilding = (info as ClickableWorldBuilding);
						this.CurrentTroopsInfo = this.TroopDataReceived;
					}
				}
				if (idlingTroopOnCoord != null && this.TroopDataReceived == null)
				{
					DisableLogging.Logger.Log("Request troop details on resource tile.", new object[0]);
					this.RequestTroopsDetails(idlingTroopOnCoord.TroopsId);
				}
				break;
				case TileType.Pve:
				case TileType.PveAlliance:
				this.ResourceIcon.enabled = false;
				this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_" + tileType.ToString());
				this.LabelTitle.color = this.ColorPve;
				if (tileType == TileType.PveAlliance)
				{
					ClickableWorldBuilding clickableWorldBuilding = (ClickableWorldBuilding)info;
					// E.g. Units 45 of UnitsMax 60 gives 75 and "75%"; the "#.#" format drops a
					// zero fractional part.
					this.SetTypeLabel(string.Format("{0:#.#}%", (float)clickableWorldBuilding.Units / (float)clickableWorldBuilding.UnitsMax * 100f), Color.white);
				}
				if (idlingTroopOnCoord == null)
				{
				}
				else if (idlingTroopOnCoord.IsMine)
				{
					this.WriteTroopInfo(true);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.CurrentMapTroop = idlingTroopOnCoord;
						this.CurrentWorldBuilding = (info as ClickableWorldBuilding);
						this.CurrentTroopsInfo = this.TroopDataReceived;
					}
				}
				else if (idlingTroopOnCoord.IsAllied)
				{
					this.WriteTroopInfo(true);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.CurrentMapTroop = idlingTroopOnCoord;
						this.CurrentWorldBuilding = (info as ClickableWorldBuilding);
						this.CurrentTroopsInfo = this.TroopDataReceived;
					}
				}
				else
				{
					this.WriteTroopInfo(true);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.CurrentMapTroop = idlingTroopOnCoord;
						this.CurrentWorldBuilding = (info as ClickableWorldBuilding);
						this.CurrentTroopsInfo = this.TroopDataReceived;
					}
				}
				if (idlingTroopOnCoord != null && this.TroopDataReceived == null)
				{
					DisableLogging.Logger.Log("Request troop details on pve tile.", new object[0]);
					this.RequestTroopsDetails(idlingTroopOnCoord.TroopsId);
				}
				break;
                case TileType.EndgameGoal:
                this.ResourceIcon.enabled = false;
			    this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_" + tileType.ToString());
			    this.LabelTitle.color = this.ColorEndgame;
                // The tile's level is used as the goal id passed to GetEndgameGoal.
                GoalId = Info.GetLevel();
                WriteGoalInfo();
                break;
				// Player-owned tiles: the title comes from the type name and the subtitle shows
				// the placeholder until player data is written.
				default:
				this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_" + tileType.ToString());
				this.SetTypeLabel();
				switch (tileType)
				{
					case TileType.Enemy:
					// Because replies are cleared at the end of every SetInfo, the first render
					// requests player data and the reply's re-render writes it.
					if (this.PlayerDataReceived == null)
					{
						this.RequestPlayerDetails(info.GetOwnerId());
					}
					else
					{
						this.WritePlayerInfo(true);
					}
					this.LabelTitle.color = this.ColorEnemy;
					break;
					case TileType.Alliance:
					if (this.PlayerDataReceived == null)
					{
						this.RequestPlayerDetails(info.GetOwnerId());
					}
					else
					{
						this.WritePlayerInfo(true);
					}
					this.LabelTitle.color = this.ColorAlliance;
					// Set after WritePlayerInfo, so Alliance and Self subtitles take the tile
					// color rather than the one WritePlayerInfo chose.
					this.LabelSubTitle.color = this.ColorAlliance;
					break;
					case TileType.Self:
					if (this.PlayerDataReceived == null)
					{
						this.RequestPlayerDetails(info.GetOwnerId());
					}
					else
					{
						this.WritePlayerInfo(true);
					}
					this.LabelTitle.color = this.ColorSelf;
					this.LabelSubTitle.color = this.ColorSelf;
					break;
					default:
					this.LabelTitle.color = Color.white;
					this.LabelSubTitle.color = Color.white;
					break;
				}
				break;
			}
			// Coordinates are shown through the API's clamped world conversion rather than raw map
			// indices.
			this.CoordX.text = GameApi.Instance.ToClampedWorldCoordsX(info.GetX()).ToString();
			this.CoordY.text = GameApi.Instance.ToClampedWorldCoordsY(info.GetY()).ToString();
			// This text is written again below from the provider's own world id.
			if (this.ServerId != null)
			{
				this.ServerId.text = GameApi.Instance.WorldId.ToString();
			}
		}else{
			DisableLogging.Logger.Log("Troop selected...", new object[0]);
			this.Coords.SetActive(false);
			this.Level.text = string.Empty;
			// Troop selections request details first; the title stays white until the reply
			// re-renders with an owner color.
			MapTroop mapTroop = (MapTroop)info;
			if (mapTroop != null && this.TroopDataReceived == null)
			{
				this.RequestTroopsDetails(mapTroop.TroopsId);
			}
			this.SetTypeLabel(string.Empty, Color.white);
			this.AdditionalDescriptionLabel.text = string.Empty;
			this.ResourceIcon.enabled = false;
			this.CurrentMapTroop = null;
			this.CurrentWorldBuilding = null;
			this.CurrentTroopsInfo = null;
			this.LabelTitle.text = GarnetecLocalization.GetFormattedValue("ui.selected_troop");
			this.LabelTitle.color = Color.white;
			if (mapTroop != null)
			{
				if (mapTroop.IsMine)
				{
					this.WriteTroopInfo(false);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.LabelTitle.color = this.ColorSelf;
						this.CurrentOwnerName = this.TroopDataReceived.PlayerName;
						this.SetTypeLabel(this.TroopDataReceived.PlayerName, this.ColorSelf, false, DiplomacyStatusType.NONE);
					}
				}
				else if (mapTroop.IsAllied)
				{
					this.WriteTroopInfo(false);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.LabelTitle.color = this.ColorAlliance;
						this.CurrentOwnerName = this.TroopDataReceived.PlayerName;
						this.SetTypeLabel(this.TroopDataReceived.PlayerName, this.ColorAlliance, false, DiplomacyStatusType.NONE);
					}
				}
				else
				{
					this.WriteTroopInfo(false);
					if (this.TroopDataReceived == null)
					{
						this.SetTypeLabel();
					}
					else
					{
						this.LabelTitle.color = this.ColorEnemy;
						if (this.TroopDataReceived.IsIntruder())
						{
							this.CurrentOwnerName = GarnetecLocalization.GetFormattedValue("ui.remote.intruder_name");
							this.SetTypeLabel(this.CurrentOwnerName, this.ColorIntruder, false, DiplomacyStatusType.NONE);
						}
						else
						{
							this.CurrentOwnerName = this.TroopDataReceived.PlayerName;
							this.SetTypeLabel(this.CurrentOwnerName, this.ColorEnemy, false, GameApi.Instance.GetDiplomacyStatus(this.TroopDataReceived.AllianceId));
						}
					}
				}
			}
		}
		if (this.ServerId != null)
		{
            this.ServerId.text = info.GetWorldId().ToString();
		}
        // Published after all branches so it reflects the final title.
        UIWorldInfoBox.CurrentInfoTitle = this.LabelTitle.text;
		// Each reply is consumed by exactly one render; the next selection has to request its
		// details again.
		this.TroopDataReceived = null;
		this.PlayerDataReceived = null;
        // Info1 shows only when there is a resource icon or any subtitle text.
        this.Info1.SetActive(ResourceIcon.enabled || LabelSubTitle.text.Length > 0);
		// An empty description hides its label so the table collapses the row on Reposition.
		this.AdditionalDescriptionLabel.gameObject.SetActive(this.AdditionalDescriptionLabel.text.Length > 0);
		this.Table.Reposition();
    }
	
    /// <summary>
    /// Each frame, for resource-like tiles with a captured troop snapshot, interpolates the
    /// remaining capacity between the start and end values from GetResourceFieldCapacity. E.g.
    /// start 1000, end 2000, server time 1500, values 200 to 0 give t 0.5 and 100. Mathf.Lerp
    /// clamps t to 0..1, so the value holds at the end value after end.
    /// </summary>
    private void Update()
	{
		if (this.Info != null)
		{
			if (this.Info.GetTileType() == TileType.Resource || this.Info.GetTileType() == TileType.Junkyard || this.Info.GetTileType() == TileType.PveAllianceDefeated)
			{
				if (this.CurrentMapTroop != null && this.CurrentWorldBuilding != null && this.CurrentTroopsInfo != null)
				{
					long start;
					long end = 0L;
					GameApi instance = GameApi.Instance;
					int startValue;
					int endValue = 0;
					instance.GetResourceFieldCapacity(this.CurrentWorldBuilding, this.CurrentMapTroop, this.CurrentTroopsInfo, out start, out startValue, out end, out endValue);
					double elapsed = (double)(instance.GetServerTime() - start);
					double duration = (double)(end - start);
					float value = Mathf.Lerp((float)startValue, (float)endValue, (float)(elapsed / duration));
					this.SetTypeLabel(Mathf.FloorToInt(value).Number(), Color.white, true);
					// Junkyards show the interpolated amount converted to junk, overwriting the
					// label just set.
					if (this.Info.GetTileType() == TileType.Junkyard)
                    {
						this.SetTypeLabel(Mathf.FloorToInt(GameApi.Instance.GetJunkForResource(this.Info.GetResourceType(), value)).Number(), Color.white, true);
					}
				}
			}
		}

        // Goal subtitles are refreshed every frame: empty while VACANT, otherwise the progress
        // with two decimals, e.g. 42.5 shows "42.50 %".
        if (Info != null && Info.GetTileType() == TileType.EndgameGoal && this.GoalId!=-1)
        {
            EndgameGoal goal = GameApi.Instance.GetEndgameGoal(this.GoalId);
            long time = GameApi.Instance.GetServerTime();
            if (goal.CurrentState(time) == EndgameGoal.EndgameStateType.VACANT)
            {
                SetTypeLabel("", Color.white, true);
            }
            else
            {
                SetTypeLabel(string.Format("{0:0.00} %", goal.ProgressPercent(time)), Color.white, true);
            }
        }
    }
}
