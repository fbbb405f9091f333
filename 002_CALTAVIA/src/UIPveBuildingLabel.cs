/*
 * Drives a world-map label over a building, made of a name or status text and a progress bar.
 * Initialize records the building and an optional map troop and sets a starting state. Update then
 * redraws every frame, showing endgame-goal state and timers, the player troop's progress at the
 * building, or an alliance PvE building's unit ratio. The player troop is looked up lazily in
 * GameApi's troops by the map troop's id and cached once found.
 */
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using System;
using UnityEngine;

public class UIPveBuildingLabel : MonoBehaviour
{
    private PlayerTroops WatchedTroop;
    private MapTroop CurrentMapTroop;
    private ClickableWorldBuilding Building;
    public UILabel LabelName;
    public UISprite ProgressBar;
    public UISprite Background;
    public Color EndgameEnemy;
    public Color EndgameSelf;

    private void Start() => this.GetComponent<UIWidget>().depth = 0;

    public void Initialize(ClickableWorldBuilding building, string name, MapTroop troop)
    {
        this.CurrentMapTroop = troop;
        this.Building = building;
        this.WatchedTroop = (PlayerTroops)null;
        // Without a troop, the label shows the given name. Only Alliance tiles also set the bar,
        // from units over max units: 30 of 120 gives 0.25.
        if ((UnityEngine.Object)troop == (UnityEngine.Object)null)
        {
            this.LabelName.text = name;
            if (building.GetTileType() != TileType.Alliance)
                return;
            this.ProgressBar.fillAmount = (float)building.Units / (float)building.UnitsMax;
        }
        else
        {
            // With a troop, the text and bar start empty and Update fills them.
            this.LabelName.text = string.Empty;
            this.ProgressBar.fillAmount = 0.0f;
        }
    }

    private void Update()
    {
        TileType tileType = this.Building.GetTileType();
        bool showProgress = true;
        if (tileType == TileType.EndgameGoal)
        {
            EndgameGoal endgameGoal = GameApi.Instance.GetEndgameGoal(this.Building.Level);
            if (endgameGoal != null)
            {
                long serverTime = GameApi.Instance.GetServerTime();
                // ProgressPercent is on a 0–100 scale, so it is divided by 100 for fillAmount.
                this.ProgressBar.fillAmount = endgameGoal.ProgressPercent(serverTime) / 100f;
                // A vacant goal shows a prompt text and sets showProgress to false, which hides
                // the bar and background below. Each timer divides TimeRemaining by 1000 to get
                // seconds.
                if (endgameGoal.CurrentState(serverTime) == EndgameGoal.EndgameStateType.VACANT)
                {
                    this.LabelName.text = GarnetecLocalization.GetFormattedValue("ui.selected_EndgameGoal");
                    showProgress = false;
                }
                else if (endgameGoal.CurrentState(serverTime) == EndgameGoal.EndgameStateType.LOCKED)
                    this.LabelName.text = string.Format("{0}: {1}", (object)GarnetecLocalization.GetFormattedValue("ui.endgame_state_LOCKED"), (object)NumberFormatter.Duration(Convert.ToInt32(endgameGoal.TimeRemaining(serverTime) / 1000L), false, false));
                else if (endgameGoal.CurrentState(serverTime) == EndgameGoal.EndgameStateType.OCCUPIED || endgameGoal.CurrentState(serverTime) == EndgameGoal.EndgameStateType.OCCUPYING)
                    this.LabelName.text = string.Format("{0} - {1}", (object)NumberFormatter.Duration(Convert.ToInt32(endgameGoal.TimeRemaining(serverTime) / 1000L), false, false), (object)endgameGoal.OwnerName);
                else
                    this.LabelName.text = string.Format("{0}", (object)NumberFormatter.Duration(Convert.ToInt32(endgameGoal.TimeRemaining(serverTime) / 1000L), false, false));
                // The bar is tinted as the player's own when their alliance id equals the goal's
                // owner. It uses the enemy color otherwise, including when the player has no
                // alliance.
                this.ProgressBar.color = GameApi.Instance.Alliance == null || GameApi.Instance.Alliance.Id != endgameGoal.Owner ? this.EndgameEnemy : this.EndgameSelf;
            }
        }
        else
        {
            // The lookup runs only for the player's own troops and only while WatchedTroop is
            // unset. TryGetValue writes into the field, so the first hit caches the troop, and
            // each frame that misses logs again.
            if ((UnityEngine.Object)this.CurrentMapTroop != (UnityEngine.Object)null && this.CurrentMapTroop.IsMine && (this.WatchedTroop == null && !GameApi.Instance.Troops.TryGetValue(this.CurrentMapTroop.TroopsId, out this.WatchedTroop)))
                Debug.Log((object)("no troops found for " + this.CurrentMapTroop.MarchId + " : " + (object)this.CurrentMapTroop.TroopsId));
            if (this.WatchedTroop != null)
            {
                if (this.Building.Type == ResourceClass.PACKAGE)
                {
                    this.ProgressBar.fillAmount = this.WatchedTroop.ProgressPercent;
                    this.LabelName.text = NumberFormatter.Duration(this.WatchedTroop.TimeLeftSeconds, false, true);
                }
                else if (tileType == TileType.PveAllianceDefeated || tileType == TileType.Resource || tileType == TileType.Junkyard)
                {
                    this.ProgressBar.fillAmount = this.WatchedTroop.ProgressPercent;
                    // Collected resources are capacity times progress, capped at capacity and then
                    // floored. Capacity 1000 at 0.4555 shows 455 / 1000.
                    float collected = Mathf.Min((float)this.WatchedTroop.ResourceCapacity * this.WatchedTroop.ProgressPercent, (float)this.WatchedTroop.ResourceCapacity);
                    this.LabelName.text = NumberFormatter.Number(Mathf.FloorToInt(collected)) + " / " + NumberFormatter.Number(this.WatchedTroop.ResourceCapacity);
                }
            }
            else if (tileType == TileType.PveAlliance)
                this.ProgressBar.fillAmount = (float)this.Building.Units / (float)this.Building.UnitsMax;
        }
        // showProgress starts as true every frame, so the bar and background reappear once a goal
        // leaves the vacant state. Each object is toggled only when its state differs, and is
        // skipped if unassigned.
        if ((UnityEngine.Object)this.Background != (UnityEngine.Object)null && this.Background.gameObject.activeSelf != showProgress)
            this.Background.gameObject.SetActive(showProgress);
        if (!((UnityEngine.Object)this.ProgressBar != (UnityEngine.Object)null) || this.ProgressBar.gameObject.activeSelf == showProgress)
            return;
        this.ProgressBar.gameObject.SetActive(showProgress);
    }
}
