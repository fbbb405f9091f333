/*
 * Defines the data model for guided tutorial and story dialogs. A root definition owns an ordered
 * Script of sub-dialogs, and triggers test GameApi and UI state to decide whether a dialog
 * applies. A root enables only when no root is Current; it then registers its subs with the
 * manager and asks the manager to check them. Within that root, enabling a sub first turns off
 * every other enabled sub. Disabling a sub asks the manager to recheck the subs listed before it.
 * The static handlers are the OnEnable/OnDisable callbacks for subs: they show or hide overlay
 * dialogs and pointers, and two stateful pairs run per-frame coroutines that move a pointer as the
 * player fills in a view.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Newtonsoft.Json;
using UnityEngine;
using DisableLogging;
using System.Collections;

public partial class UIDialogManager : MonoBehaviour {
	
	#region Definitions

	/// <summary>
	/// Key names the definition and Triggers lists its conditions; roots and subs implement Enable
	/// and Disable quite differently, so callers should not assume one behaviour.
	/// </summary>
	public abstract class UIDialogDefinition {
		public string Key;
		public UIDialogTrigger[] Triggers;
		
		public abstract void Enable();
		public abstract void Disable();
	}
	
	
	
	public class UIRootDialogDefinition : UIDialogDefinition {
		/// <summary>
		/// Static, so one root is active across all manager instances at once; IsEnabled is just a
		/// comparison against it.
		/// </summary>
		public static UIRootDialogDefinition Current;
		
		/// <summary>
		/// Set only by Init, so Init must run before Enable or Disable touch it.
		/// </summary>
		private UIDialogManager Manager;
		
		public bool IsSkipDisabled;
		public bool IsStory;
		
		/// <summary>
		/// Order matters: disabling a sub rechecks only the entries before it, and sub ToString
		/// reports the index here.
		/// </summary>
		public UISubDialogDefinition[] Script;
		
		
		/// <summary>
		/// Links every sub back to this root, which sub Enable, Disable and ToString all
		/// dereference, and returns this so it can be chained after construction.
		/// </summary>
		public UIRootDialogDefinition Init(UIDialogManager mananger) {
			Manager = mananger;
			foreach(UISubDialogDefinition e in Script) {
				e.Root = this;
			}
			return this;
		}
		
		public override string ToString() {
			return String.Format("[UIRootDialogDefinition: "+Key+"]");
		}
		
		public bool IsEnabled {
			get {
				return Current == this;
			}
		}
		
		/// <summary>
		/// Does nothing while any root, this one included, is Current, so a second root cannot take
		/// over until the first is disabled. Subs are registered before CheckDialogs so the manager
		/// already knows them when it checks.
		/// </summary>
		public override void Enable() {
			if(Current == null) {
				Current = this;
				foreach(UISubDialogDefinition e in Script) {
					Manager.AddDefinition(e);
				}
				Manager.CheckDialogs(Script);
			}
		}
		
		/// <summary>
		/// Only the Current root acts. Enabled subs get OnDisable called directly instead of going
		/// through Disable, so no rechecks run while the whole root is torn down; Current is
		/// cleared last.
		/// </summary>
		public override void Disable() {
			if(Current == this) {
				foreach(UISubDialogDefinition e in Script) {
					if(e.Enabled) {
						e.Enabled = false;
						e.OnDisable(e);
					}
					Manager.RemoveDefinition(e);
				}
				Current = null;
			}
		}

		/// <summary>
		/// Sub Enable and Disable requests are ignored unless this root is Current.
		/// </summary>
		public void OnSubDialogEnabled(UISubDialogDefinition sub, bool enabled) {
			if(IsEnabled) {
				if(enabled) {
					// A sub that is already enabled is not picked, so OnEnable does not run twice,
					// though the loop still switches off any other enabled sub.
					UISubDialogDefinition toEnable = null;
					foreach(var subEntry in Script) {
						if(subEntry == sub) {
							if(!subEntry.Enabled) {
								toEnable = subEntry;
							}
						} else {
							// Other subs are switched off before the requested one is switched on,
							// so their OnDisable handlers (often HidePointer or HideDialog) run
							// before the new OnEnable shows anything.
							if(subEntry.Enabled) {
								subEntry.Enabled = false;
								subEntry.OnDisable(subEntry); 
							}
						}
					}
					if(toEnable != null) {
						toEnable.Enabled = true;
						toEnable.OnEnable(toEnable);
					}
				} else {
					// Collects the subs that come before the target. Example: Script [A,B,C],
					// disabling enabled C gives CheckDialogs([A,B]); disabling A gives an empty
					// list and no recheck. If the target is not enabled, the loop runs on without
					// checking anything.
					var checkLater = new List<UIDialogDefinition>();
					
					foreach(var subEntry in Script) {
						if(subEntry == sub) {
							if(subEntry.Enabled) {
								subEntry.Enabled = false;
								subEntry.OnDisable(subEntry);
								
								if(checkLater.Count > 0) {
									Manager.CheckDialogs(checkLater);
								}
								
								break;
							}
						} else {
							checkLater.Add(subEntry);
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Subs are driven through their root; OnEnable and OnDisable receive the sub itself, so one
	/// static handler can serve several subs and cast to a stateful type.
	/// </summary>
	public class UISubDialogDefinition : UIDialogDefinition {
		public delegate void Handler(UISubDialogDefinition instance);
		
		public UIRootDialogDefinition Root;
		public Handler OnEnable;
		public Handler OnDisable;
		/// <summary>
		/// Written by the root; it decides whether OnDisable must run when another sub or the root
		/// is disabled.
		/// </summary>
		public bool Enabled;
		
		
		
		/// <summary>
		/// Built from the root key and this sub's position in Script, e.g. a root keyed "tut" and
		/// the third entry gives "[UISubDialogDefinition: tut.2]"; needs Init to have set Root.
		/// </summary>
		public override string ToString() {
			return String.Format("[UISubDialogDefinition: "+Root.Key+"."+Array.IndexOf(Root.Script,this)+"]");
		}
		
		/// <summary>
		/// Both calls route through the root so that its one-at-a-time switching applies.
		/// </summary>
		public override void Enable() {
			Root.OnSubDialogEnabled(this, true);
		}
		
		public override void Disable() {
			Root.OnSubDialogEnabled(this, false);
		}
	}
	
	
	/// <summary>
	/// State holds an object that lives only while the sub is enabled; the Create/Disable handler
	/// pairs below fill and clear it.
	/// </summary>
	public class UIStatefulSubDialogDefinition<T> : UISubDialogDefinition {
		public T State;
	}
	
	
	public abstract class UIDialogTrigger {
		public abstract UIDialogTriggerType TriggerType { get; }
		
		public abstract bool Applies(GameApi api);
		
		/// <summary>
		/// Compares the actual value a against the threshold b. Example: a=3, b=2 gives GTE true,
		/// LT false; a modifier not listed returns false.
		/// </summary>
		protected bool Test(int a, int b, UIDialogModifierType type = UIDialogModifierType.GTE) {
			switch(type) {
			case UIDialogModifierType.EQ:
				return a == b;
			case UIDialogModifierType.GT:
				return a > b;
			case UIDialogModifierType.GTE:
				return a >= b;
			case UIDialogModifierType.LT:
				return a < b;
			case UIDialogModifierType.LTE:
				return a <= b;
			case UIDialogModifierType.NOT:
				return a != b;
			default:
				return false;
			}
		}
	}
	
	
	public class UIDialogItemTrigger : UIDialogTrigger {
		public string Key;
		public int Count;
		public UIDialogModifierType Modifier;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.ITEMS; } }
		
		/// <summary>
		/// Compares the inventory count for Key with Count; e.g. Count 5 with LT applies while the
		/// player holds 0 to 4.
		/// </summary>
		public override bool Applies(GameApi api) {
			return Test(api.GetInventoryItemCount(Key), Count, Modifier);
		}
	}
	
	public class UIDialogOrTrigger : UIDialogTrigger {
		public UIDialogTrigger[] Or;
		
		public override UIDialogTriggerType TriggerType { get { return Or[0].TriggerType; } }
		
		/// <summary>
		/// Applies as soon as one entry applies and returns false for an empty array; TriggerType
		/// reports only the first entry's type.
		/// </summary>
		public override bool Applies(GameApi api) {
			foreach(var entry in Or) {
				if(entry.Applies(api)) {
					return true;
				}
			}
			return false;
		}
	}
	
	
	public class UIDialogDialogTrigger : UIDialogTrigger {
		public string Key;
		public bool Seen;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.DIALOG; } }
		
		/// <summary>
		/// Seen true needs the dialog acknowledged; Seen false applies only until it is.
		/// </summary>
		public override bool Applies(GameApi api) {
			return api.IsDialogAcknowledged(Key) == Seen;
		}
	}
	
	public class UIDialogWorldMapTrigger : UIDialogTrigger {
		public bool WorldViewVisible;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.WORDVIEW_VISIBLE; } }
		
		public override bool Applies(GameApi api) {
			// Reads the map view singleton directly; the api argument is unused here.
			return UISwitchMapView.Instance.IsWorldView == WorldViewVisible;
		}
	}
	
	public class UIDialogAcmTrigger : UIDialogTrigger {
		public bool AcmVisible;
		public ActionOption? Option;
		public Predicate<UIActionOptions> SubCondition;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.ACM_VISIBLE; } }
		
		public override bool Applies(GameApi api) {
			// A missing UIActionOptions instance counts as not visible, so the visibility flag
			// must match before anything else is tested.
			if(AcmVisible != (UIActionOptions.Instance != null && UIActionOptions.Instance.Visible)) {
				return false;
			}
			
			// When visible with an Option set, that option must be among CurrentOptions and
			// SubCondition, if any, must pass; otherwise only SubCondition decides, and it may
			// receive a null instance when AcmVisible is false.
			if(AcmVisible && Option.HasValue) {
				return UIActionOptions.Instance.CurrentOptions.Contains(Option.Value) && (SubCondition != null?SubCondition(UIActionOptions.Instance):true);
			} else {
				return SubCondition == null || SubCondition(UIActionOptions.Instance);
			}
		}
	}
	
	public class UIDialogStoryTrigger : UIDialogTrigger {
		public int StoryProgress;
		public UIDialogModifierType Modifier;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.STORY; } }
		
		public override bool Applies(GameApi api) {
			// Compares how many entries api.Story holds against StoryProgress.
			return Test(api.Story.Count, StoryProgress, Modifier);
		}
	}
	
	public class UIDialogSpecialPresentsTrigger : UIDialogTrigger {
		public string PresentId;
		public bool PresentAvailable;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.SPECIAL_PRESENTS; } }
		
		public override bool Applies(GameApi api) {
			return api.IsSpecialPresentAvailable(PresentId) == PresentAvailable;
		}
	}
	
	public class UIDialogPlayerNameTrigger : UIDialogTrigger {
		public bool IsNamed;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.PLAYERNAME; } }
		
		public override bool Applies(GameApi api) {
			// An all-digit name counts as unnamed: "48213" applies only when IsNamed is false,
			// "Hero" only when it is true; an empty name fails the pattern and counts as named.
			return Regex.IsMatch(api.PlayerName,"^\\d+$") != IsNamed;
		}
	}
	
	public class UIDialogTroopsTrigger : UIDialogTrigger {
		public bool ShouldApply;
		public Predicate<CALTAVIA.Network.Objects.PlayerTroops> SubCondition;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.TROOPS; } }
		
		public override bool Applies(GameApi api) {
			// Returns ShouldApply on the first troop matching SubCondition, otherwise its inverse;
			// no troops at all gives !ShouldApply.
			foreach(var troops in api.Troops.Values) {
				if(SubCondition(troops)) {
					return ShouldApply;
				}
			}
			return !ShouldApply;
		}
	}
	
	public class UIDialogBuildingTrigger : UIDialogTrigger {
		public string BuildingKey;
		public int BuildingLevel;
		public bool? Upgrading;
		public UIDialogModifierType Modifier;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.BUILDING; } }
		
		public override bool Applies(GameApi api) {
			// hasAttr records whether any building of BuildingKey exists at all; the level-0
			// fallback below is used only when none does.
			bool hasAttr = false;
			foreach(var building in api.Buildings.Values) {
				if(building.Type == BuildingKey) {
					hasAttr = true;
					if(Test(building.Level, BuildingLevel, Modifier)) {
						if(!Upgrading.HasValue || CheckUpgrading(api, building)) {
							return true;
						}
					}
				}
			}
			// An unowned building counts as level 0: BuildingLevel 0 with EQ applies, but
			// Upgrading true never does. Owned buildings that all fail the test give false rather
			// than this fallback.
			return !hasAttr && Test(0, BuildingLevel, Modifier) && (!Upgrading.HasValue || !Upgrading.Value);
		}
		
		/// <summary>
		/// Looks at the one task of type UpgradeBuilding; its first parameter is read as the
		/// building id. A match returns Upgrading, anything else, including no task, returns its
		/// inverse.
		/// </summary>
		private bool CheckUpgrading(GameApi api, CALTAVIA.Network.Objects.PlayerBuilding building) {
			CALTAVIA.Network.Objects.PlayerTask t = api.GetTaskWithType("UpgradeBuilding");
			if(t != null && Convert.ToInt64(t.Params[0]) == building.Id) {
				return Upgrading.Value;
			} else {
				return !Upgrading.Value;
			}
		}
	}
	
	public class UIDialogResearchTrigger : UIDialogTrigger {
		public string ResearchKey;
		public int ResearchLevel;
		public bool? Upgrading;
		public UIDialogModifierType Modifier;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.RESEARCH; } }
		
		public override bool Applies(GameApi api) {
			int level = 0;
			// A missing research key leaves level at 0, so unstarted research compares as level 0.
			api.Research.TryGetValue(ResearchKey, out level);
			return Test(level, ResearchLevel, Modifier) && (!Upgrading.HasValue || CheckUpgrading(api));
		}
		
		private bool CheckUpgrading(GameApi api) {
			CALTAVIA.Network.Objects.PlayerTask t = api.GetTaskWithType("Research");
			// Object Equals, so the task's first parameter must be a string equal to ResearchKey
			// to count as this research.
			if(t != null && ResearchKey.Equals(t.Params[0])) {
				return Upgrading.Value;
			} else {
				return !Upgrading.Value;
			}
		}
	}
	
	public class UIDialogAchievementTrigger : UIDialogTrigger {
		public int Value;
		public UIDialogModifierType Modifier;
		
		public override bool Applies(GameApi api) {
			// Compares the number of claimable achievements against Value.
			return Test(api.ClaimableAchievements, Value, Modifier);
		}

		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.ACHIEVEMENTS; } }
	}
	
	public class UIDialogUnitCountTrigger : UIDialogTrigger {
		public int UnitCount;
		public UIDialogModifierType Modifier;
		public bool? Hiring;
		
		public override UIDialogTriggerType TriggerType { get { return UIDialogTriggerType.UNIT_COUNT; } }
		
		public override bool Applies(GameApi api) {
			int count = 0;
			// Sums every unit count except keys starting with "anti_"; e.g. {a:3, anti_b:5, c:2}
			// counts 5.
			foreach(var entry in api.Units) {
				if(!entry.Key.StartsWith("anti_")) {
					count += entry.Value;
				}
			}
			return Test(count, UnitCount, Modifier) && (!Hiring.HasValue || CheckHiring(api));
		}
		
		/// <summary>
		/// Any HireUnits task counts as hiring, whatever units it covers.
		/// </summary>
		private bool CheckHiring(GameApi api) {
			CALTAVIA.Network.Objects.PlayerTask t = api.GetTaskWithType("HireUnits");
			if(t != null) {
				return Hiring.Value;
			} else {
				return !Hiring.Value;
			}
		}
	}
	
	public partial class UIDialogUIViewVisibilityTrigger : UIDialogTrigger {
		/// <summary>
		/// Only the fields appear in this part of the partial class; ViewName and SubCondition are
		/// declared for its Applies.
		/// </summary>
		public string ViewName;
		public Predicate<UIView> SubCondition;
	}
	#endregion
	
	
	#region Handlers
	
	static void Handler_OpenBattleLog(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}
	
	static void Handler_CreateRecruitmentState(UISubDialogDefinition instance) {
		// The cast requires the sub to be declared as
		// UIStatefulSubDialogDefinition<_UnitsRecruitmentState>; any other sub throws
		// InvalidCastException here.
		var state = (UIStatefulSubDialogDefinition<_UnitsRecruitmentState>)instance;
		state.State = new _UnitsRecruitmentState();
		state.State.Enable();
	}
	
	static void Handler_DisableRecruitmentState(UISubDialogDefinition instance) {
		// The pointer is hidden first because the coroutine keeps re-placing it each frame; State
		// is nulled so the next enable starts a fresh coroutine.
		UIOverlay.Instance.HidePointer();
		var state = (UIStatefulSubDialogDefinition<_UnitsRecruitmentState>)instance;
		state.State.Disable();
		state.State = null;
	}
	
	static void Handler_ShowActionHideout(UISubDialogDefinition instance) {
		// On close the callback acknowledges every hideout step key at once, so dialog triggers
		// waiting on any of them stop applying.
		UIOverlay.Instance.ShowDialog(
			new string[]{ GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.hideout.4")},
			true, 
			true,
			"tutorial_dialog",
			obj => { 
				GameApi.Instance.AcknowledgeDialog("tut_hideout", false);
				GameApi.Instance.AcknowledgeDialog("tut_hideout_1", false);
				GameApi.Instance.AcknowledgeDialog("tut_hideout_2", false);
				GameApi.Instance.AcknowledgeDialog("tut_hideout_3", false);
				GameApi.Instance.AcknowledgeDialog("tut_hideout_4", false);
			},
			false
		);
	}
	
	static void Handler_HideInactivityDialog(UIDialogManager.UISubDialogDefinition instance) {
		// Hiding the dialog is paired with disabling the overlay collider; the other Hide*Story
		// and Hide*Dialog handlers follow the same pattern.
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}
	static void Handler_ShowAttackActionOption(UISubDialogDefinition instance) {
		// The callback acknowledges "tut_pve", which dialog triggers on that key can react to.
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pve.2"),
			true, 
			true,
			"tutorial_dialog",
			obj => { GameApi.Instance.AcknowledgeDialog("tut_pve", false); }
		);
	}
	
	static void Handler_HideStoryPrompt1c(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}
	
	
	static void Handler_ShowMexicanGangsterDummyPointer(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pve.4"),
			true,
			true,
			"mexican_gangster_dummy",
			obj => {GameApi.Instance.AcknowledgeDialog("tut_pve2", false);}
		);
	}
	
	
	static void Handler_HideDefendStory(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}
	static void Handler_ShowDefendStory(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pve.6"),
			true,
			true,
			"tutorial_dialog",
			obj => {GameApi.Instance.AcknowledgeDialog("tut_pve3", false);}
		);
	}
	
	static void Handler_HideSendFirstTroops(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}
	
	/// <summary>
	/// True only for troops standing exactly on the bookmark stored under key -1; with no such
	/// bookmark nothing matches.
	/// </summary>
	static bool Filter_SelfTroops(CALTAVIA.Network.Objects.PlayerTroops t) {
		CALTAVIA.Network.Objects.PlayerBookmark bookmark;
		return GameApi.Instance.Bookmarks.TryGetValue(-1L, out bookmark) && t.X == bookmark.X && t.Y == bookmark.Y;
	}
	
	static void Handler_ShowMainMenuButtonSwitch(UIDialogManager.UISubDialogDefinition instance) {
		// Looks the button up by its full hierarchy path; if the path changes, no pointer is shown
		// and nothing fails.
		GameObject b = GameObject.Find("/UI Root/BottomMenu/MainMenu/MainMenuButtonSwitch");
		if(b != null) {
			UIOverlay.Instance.ShowPointer(b.gameObject, angle:180f);
		}
	}
	
	static void Handler_HideMainMenuButtonSwitch(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}
	
	static void Handler_ShowMainMenuButtonBookmarks(UIDialogManager.UISubDialogDefinition instance) {
		GameObject b = GameObject.Find("/UI Root/BottomMenu/MainMenu/MainMenuButtonBookmarks");
		if(b != null) {
			UIOverlay.Instance.ShowPointer(b.gameObject, angle:180f, dialog: GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pve.9"));
		}
	}
	
	static void Handler_HideMainMenuButtonBookmarks(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}
	
	static void Handler_ShowGotoSelfBookmarkPointer(UIDialogManager.UISubDialogDefinition instance) {
		// Searches the Bookmarks view for the entry with Id -1 and points at its ButtonGoto; the
		// search stops at that entry even if it has no such button.
		UIView v = UIView.ActiveViewForName("Bookmarks");
		foreach(var entry in v.GetComponentsInChildren<UIBookmarkEntry>()) {
			if(entry.Id == -1L) {
				foreach(var button in entry.GetComponentsInChildren<UIButton>()) {
					if(button.name == "ButtonGoto") {
						UIOverlay.Instance.ShowPointer(button.gameObject);
						break;
					}
				}
				break;
			}
		}
	}
	
	static void Handler_HideGotoSelfBookmarkPointer(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}
	
	static void Handler_ShowBookmarkHighlightPointer(UIDialogManager.UISubDialogDefinition instance) {
		GameApi api = GameApi.Instance;
		CALTAVIA.Network.Objects.PlayerBookmark selfBookmark;
		
		if(api.Bookmarks.TryGetValue(-1L, out selfBookmark)) {
			ClickableTile selfTile;
			
			// Tiles are keyed "X_Y", e.g. X=12, Y=7 gives "12_7"; nothing is shown while
			// ActiveTiles is null or that tile is not loaded.
			if(ClickableTile.ActiveTiles != null && ClickableTile.ActiveTiles.TryGetValue(selfBookmark.X + "_" + selfBookmark.Y, out selfTile)) {
				UIOverlay.Instance.ShowPointer(selfTile.gameObject);
			}
		}
	}
	
	static void Handler_HideBookmarkHighlightPointer(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}
	
	static bool Filter_IsNotAgainstPlayerAction(UIActionOptions opt) {
		// True only when the options menu follows a ClickableWorldBuilding marked as a
		// single-player PvE field.
		ClickableWorldBuilding bld = opt.UIFollow.target.GetComponent<ClickableWorldBuilding>();
		return bld != null && bld.IsPveSingleplayerField;
	}
	
	static void Handler_ShowAttackActionOptionPointer(UIDialogManager.UISubDialogDefinition instance) {
		// No break, so ShowPointer runs for every button whose name starts with "ActionAttack".
		foreach(var button in UIActionOptions.Instance.GetComponentsInChildren<UIButton>()) {
			if(button.name.StartsWith("ActionAttack")) {
				UIOverlay.Instance.ShowPointer(button.gameObject, angle:-90f);
			}
		}
	}
	
	static void Handler_HideAttackActionOptionPointer(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}
	
	static void Handler_ShowStartMarchVehicleSpeedPointer(UIDialogManager.UISubDialogDefinition instance) {
		UIView v = UIView.ActiveViewForName("UnitsPrepareMarch");
		if(v != null) {
			// Points at the first vehicle of type "vehicle_speed" only; the view being closed
			// means no pointer.
			foreach(var vehicle in v.GetComponentsInChildren<UIVehicle>()) {
				if("vehicle_speed".Equals(vehicle.VehicleType)) {
					UIOverlay.Instance.ShowPointer(vehicle.gameObject, angle:-90f);
					break;
				}
			}
		}
	}
	
	static void Handler_HideStartMarchVehicleSpeedPointer(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}
	
	static void Handler_CreateStartMarchState(UISubDialogDefinition instance) {
		// Same pattern as the recruitment pair: create state and start its coroutine here, stop it
		// in the matching disable handler.
		var state = (UIStatefulSubDialogDefinition<_UnitsStartMarchState>)instance;
		state.State = new _UnitsStartMarchState();
		state.State.Enable();
	}
	
	static void Handler_DisableStartMarchState(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
		var state = (UIStatefulSubDialogDefinition<_UnitsStartMarchState>)instance;
		state.State.Disable();
		state.State = null;
	}
	
	static bool Filter_StartMarchIsMyBookmark(CALTAVIA.Network.Objects.PlayerTroops t) {
		CALTAVIA.Network.Objects.PlayerBookmark bookmark;
		return GameApi.Instance.Bookmarks.TryGetValue(-1L, out bookmark) && t.X == bookmark.X && t.Y == bookmark.Y;
	}
	
	static void Handler_ShowEnemyAttackedStory(UISubDialogDefinition instance) {
		// Acknowledges three PvE keys at once, including "tut_pve3", which the defend story also
		// sets.
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pve.19"),
			true,
			true,
			"tutorial_dialog",
			obj => {
				GameApi.Instance.AcknowledgeDialog("tut_pve3", false);
				GameApi.Instance.AcknowledgeDialog("tut_pve4", false);
				GameApi.Instance.AcknowledgeDialog("tut_pve5", false);
			}
		);
	}
	
	static void Handler_HideRunableStory(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}
	static void Handler_ShowRunableStory(UISubDialogDefinition instance) {
		// Two localized pages shown in one dialog; closing acknowledges only "story_1a".
		UIOverlay.Instance.ShowDialog(
			new string[]{
				GarnetecLocalization.GetFormattedValue("ui.dialogs.pve.1a"),
				GarnetecLocalization.GetFormattedValue("ui.dialogs.pve.1c")
			},
			true,
			true,
			"tutorial_dialog",
			obj => { GameApi.Instance.AcknowledgeDialog("story_1a", false); }
		);
	}
	
	static void Handler_HideNpcDialog(UIDialogManager.UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}
	
	/// <summary>
	/// The coroutine runs on GameApi.Instance, so it keeps going regardless of the view's own
	/// lifecycle until Disable stops it.
	/// </summary>
	class _UnitsStartMarchState {
		public Coroutine MyCoroutine;
		
		public void Handler(CALTAVIA.Network.Objects.PlayerTroops troops) {
			DisableLogging.Logger.Log("_UnitsStartMarchState.Handler("+troops.Id+")");
		}
		
		public void Enable() {
			// The view is looked up once; the coroutine keeps using that reference every frame.
			MyCoroutine = GameApi.Instance.StartCoroutine(CheckIfUnitsSelected(UIView.ActiveViewForName("UnitsStartMarch")));
		}
		public void Disable() {
			GameApi.Instance.StopCoroutine(MyCoroutine);
		}
		
		/// <summary>
		/// Each frame after yielding, the pointer target is picked from the current total:
		/// ButtonQueueAll while no units are chosen, ButtonSendTroops once any are; the pointer is
		/// re-shown every frame.
		/// </summary>
		public IEnumerator CheckIfUnitsSelected(UIView v) {
			while(true) {
				yield return null;
				
				UIStartMarch startMarch = v.GetComponent<UIStartMarch>();
				if(startMarch != null) {
					foreach(var b in v.GetComponentsInChildren<UIButton>()) {
						if(b.name == "ButtonQueueAll" && startMarch.UnitsTotal == 0) {
							// pointer can be shown to add units
							UIOverlay.Instance.ShowPointer(b.gameObject, angle:180f);
							break;
						} else if(b.name == "ButtonSendTroops" && startMarch.UnitsTotal > 0) {
							UIOverlay.Instance.ShowPointer(b.gameObject, angle:180f);
							break;
						}
					}
				}
			}
		}
	}

	class _UnitsRecruitmentState {
		public Coroutine MyCoroutine;
		
		public void Enable() {
			MyCoroutine = GameApi.Instance.StartCoroutine(CheckIfUnitsSelected(UIView.ActiveViewForName("UnitsRecruitment")));
		}
		public void Disable() {
			GameApi.Instance.StopCoroutine(MyCoroutine);
		}
		
		public IEnumerator CheckIfUnitsSelected(UIView v) {
			// Fetched once, before the loop, and reused every frame.
			string pointerText = GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pull_slider_max");
			while(true) {
				yield return null;
				
				UIRecruitSoldiers recruit = v.GetComponent<UIRecruitSoldiers>();
				if(recruit != null) {
					// At the slider maximum the pointer moves to RecruitDo; below it the pointer
					// stays on the slider with the hint text, offset to its right.
					if(recruit.Count >= recruit.RecruitSlider.MaxValue) {
						foreach(var b in v.GetComponentsInChildren<UIButton>()) {
							if(b.name == "RecruitDo") {
								UIOverlay.Instance.ShowPointer(b.gameObject, new Vector3(0f, 0.05f, 0f), 180f);
								break;
							}
						}
					} else {
						var slider = v.GetComponentInChildren<UILabeledSlider>();
						if(slider != null) {
							UIOverlay.Instance.ShowPointer(slider.gameObject, new Vector3(0.14f, 0.05f, 0f), 180f, pointerText);
						}
					}
				}
			}
		}
	}
	#endregion
	
}
