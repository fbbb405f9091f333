/*
 * Decides which story and tutorial dialogs to show, and re-checks them whenever a game or UI event
 * could change the answer. On login, every definition not yet acknowledged is indexed in
 * ByTriggerType under LOGIN and under each of its trigger types. The first time a type appears,
 * AddDefinition subscribes that type's events. Each event handler re-runs CheckDialogs for its
 * type, either at once or one frame later. On logout every subscription is dropped and the index
 * is reset to an empty LOGIN list. The static OnEnable/OnDisable callbacks drive the overlay: they
 * show texts and pointers and acknowledge a dialog key when it closes.
 */
using CALTAVIA.Network.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class UIDialogManager : MonoBehaviour
{
	/// <summary>
	/// Reserved dialog key whose presence in GameApi.Instance.Dialogs means tutorials are off;
	/// Start reads it, DialogsTrigger follows changes to it, and the TutorialEnabled setter writes
	/// it.
	/// </summary>
	private static string PlayerPrefsKey = "__no_tut";

	/// <summary>
	/// Builds the root definition for story step i, with skipping disabled; for i = 3 the key is
	/// "story_3" and the text key is "ui.dialogs.pve.3". Closing the dialog acknowledges that same
	/// key, after which ShouldDisplay hides the definition for good.
	/// </summary>
	private static UIRootDialogDefinition CreatePveStory(int i)
	{
		UIRootDialogDefinition definition = new UIRootDialogDefinition();
		definition.Key = string.Concat("story_", i);
		definition.IsStory = true;
		definition.IsSkipDisabled = true;
		UISubDialogDefinition script = new UISubDialogDefinition();
		script.Triggers = new UIDialogTrigger[0];
		// The lambda captures i, so each definition shows and acknowledges its own step rather
		// than the last one built.
		script.OnEnable = (UISubDialogDefinition instance) => {
			UIOverlay.Instance.ShowDialog(GarnetecLocalization.GetFormattedValue(string.Concat("ui.dialogs.pve.", i)), true, true, "mexican_gangster_dummy", (bool obj) => GameApi.Instance.AcknowledgeDialog(string.Concat("story_", i), false), false);
		};
		// The disable callback is created once and cached in a static field, so every story
		// definition shares the same delegate instance.
		if (StoryDialogOnDisable == null)
		{
			StoryDialogOnDisable = (UISubDialogDefinition instance) => {
				UIOverlay.Instance.HideDialog();
				UIOverlay.Instance.AttachedCollider.enabled = false;
			};
		}
		script.OnDisable = StoryDialogOnDisable;
		
		// The single story trigger is keyed to progress i with the EQ modifier, and it is indexed
		// under that trigger's type so that story events re-check this definition.
		definition.Triggers = new UIDialogTrigger[] { new UIDialogStoryTrigger() { StoryProgress = i, Modifier = UIDialogModifierType.EQ } };
		
		definition.Script = new UISubDialogDefinition[] { script };
		return definition;
	}

	/// <summary>
	/// Applies the checks in a fixed order. An acknowledged root key always hides the definition. A
	/// non-story root stays hidden while tutorials are off. Otherwise every trigger must apply, and
	/// the first failing trigger ends the loop. A definition that is not a root skips the first two
	/// checks, and a null Triggers array means it is shown.
	/// </summary>
	private bool ShouldDisplay(GameApi api, UIDialogDefinition def)
	{
		bool display = true;
		UIRootDialogDefinition root = def as UIRootDialogDefinition;
		if (root != null && api.IsDialogAcknowledged(root.Key))
		{
			display = false;
		}
		else if (root != null && !root.IsStory && !this._TutorialEnabled)
		{
			display = false;
		}
		else if (def.Triggers != null)
		{
			UIDialogTrigger[] triggers = def.Triggers;
			for (int i = 0; i < triggers.Length; i++)
			{
				if (!triggers[i].Applies(api))
				{
					display = false;
					break;
				}
			}
		}
		return display;
	}

	/// <summary>
	/// Adds or removes this manager's handlers for the events behind one trigger type. Calls must
	/// stay paired per type, because each extra subscription makes every event run its check once
	/// more. Types with no case here, such as LOGIN, subscribe nothing.
	/// </summary>
	private void RegisterTriggerType(UIDialogTriggerType type, bool register)
	{
		GameApi instance = GameApi.Instance;
		switch (type)
		{
			case UIDialogTriggerType.DIALOG:
			{
				if (!register)
				{
					// Removal works with a freshly built delegate because delegates with the same
					// target and method compare equal.
					instance.OnDialogChanged -= new GameApi.DialogChangeHandler(this.DialogsTrigger);
					break;
				}
				else
				{
					instance.OnDialogChanged += new GameApi.DialogChangeHandler(this.DialogsTrigger);
					break;
				}
			}
			case UIDialogTriggerType.STORY:
			{
				if (!register)
				{
					instance.OnStoryProgress -= new GameApi.StoryProgressHandler(this.StoryProgressTrigger);
					break;
				}
				else
				{
					instance.OnStoryProgress += new GameApi.StoryProgressHandler(this.StoryProgressTrigger);
					break;
				}
			}
			case UIDialogTriggerType.BUILDING:
			{
				if (!register)
				{
					instance.OnBuildingUpdated -= new GameApi.BuildingHandler(this.BuildingTrigger);
					instance.OnTaskCreated -= new GameApi.PlayerTaskHandler(this.TaskTrigger);
					instance.OnTaskRemoved -= new GameApi.PlayerTaskHandler(this.TaskTrigger);
					break;
				}
				else
				{
					// BUILDING, UNIT_COUNT and RESEARCH each also hook task creation and removal,
					// so TaskTrigger is subscribed once for every one of these types currently
					// registered.
					instance.OnBuildingUpdated += new GameApi.BuildingHandler(this.BuildingTrigger);
					instance.OnTaskCreated += new GameApi.PlayerTaskHandler(this.TaskTrigger);
					instance.OnTaskRemoved += new GameApi.PlayerTaskHandler(this.TaskTrigger);
					break;
				}
			}
			case UIDialogTriggerType.UNIT_COUNT:
			{
				if (!register)
				{
					instance.OnUnitsChange -= new GameApi.PropertyChangeHandler(this.UnitsTrigger);
					instance.OnTaskCreated -= new GameApi.PlayerTaskHandler(this.TaskTrigger);
					instance.OnTaskRemoved -= new GameApi.PlayerTaskHandler(this.TaskTrigger);
					break;
				}
				else
				{
					instance.OnUnitsChange += new GameApi.PropertyChangeHandler(this.UnitsTrigger);
					instance.OnTaskCreated += new GameApi.PlayerTaskHandler(this.TaskTrigger);
					instance.OnTaskRemoved += new GameApi.PlayerTaskHandler(this.TaskTrigger);
					break;
				}
			}
			case UIDialogTriggerType.UIVIEW_VISIBLE:
			{
				if (!register)
				{
					UIView.OnUIViewVisibilityChanged -= new UIView.UIViewVisibility(this.UIViewTrigger);
					break;
				}
				else
				{
					UIView.OnUIViewVisibilityChanged += new UIView.UIViewVisibility(this.UIViewTrigger);
					break;
				}
			}
			case UIDialogTriggerType.UITAB_VISIBLE:
			{
				if (!register)
				{
					UIView.OnUIViewVisibilityChanged -= new UIView.UIViewVisibility(this.UITabTrigger);
					UITabContent.OnTabSelected -= new UITabContent.TabSelectedHandler(this.UITabTrigger);
					break;
				}
				else
				{
					// Tab visibility can change when a view opens as well as when a tab is
					// selected, so both events are hooked through the two UITabTrigger overloads.
					UIView.OnUIViewVisibilityChanged += new UIView.UIViewVisibility(this.UITabTrigger);
					UITabContent.OnTabSelected += new UITabContent.TabSelectedHandler(this.UITabTrigger);
					break;
				}
			}
			case UIDialogTriggerType.WORDVIEW_VISIBLE:
			{
				if (!register)
				{
					UISwitchMapView.OnViewSwitched -= new UISwitchMapView.OnViewSwitchedHandler(this.MapViewTrigger);
					break;
				}
				else
				{
					UISwitchMapView.OnViewSwitched += new UISwitchMapView.OnViewSwitchedHandler(this.MapViewTrigger);
					break;
				}
			}
			case UIDialogTriggerType.ACM_VISIBLE:
			{
				if (!register)
				{
					UIActionOptions.OnVisibilityChange -= new UIActionOptions.VisibiltyChangeHandler(this.AcmTrigger);
					break;
				}
				else
				{
					UIActionOptions.OnVisibilityChange += new UIActionOptions.VisibiltyChangeHandler(this.AcmTrigger);
					break;
				}
			}
			case UIDialogTriggerType.RESEARCH:
			{
				if (!register)
				{
					instance.OnResearchLevel -= new GameApi.ResearchHandler(this.ResearchTrigger);
					instance.OnTaskCreated -= new GameApi.PlayerTaskHandler(this.TaskTrigger);
					instance.OnTaskRemoved -= new GameApi.PlayerTaskHandler(this.TaskTrigger);
					break;
				}
				else
				{
					instance.OnResearchLevel += new GameApi.ResearchHandler(this.ResearchTrigger);
					instance.OnTaskCreated += new GameApi.PlayerTaskHandler(this.TaskTrigger);
					instance.OnTaskRemoved += new GameApi.PlayerTaskHandler(this.TaskTrigger);
					break;
				}
			}
			case UIDialogTriggerType.ACHIEVEMENTS:
			{
				if (!register)
				{
					instance.OnAchievementsUpdated -= new GameApi.AchievementsUpdatedHandler(this.AchievementsTrigger);
					break;
				}
				else
				{
					instance.OnAchievementsUpdated += new GameApi.AchievementsUpdatedHandler(this.AchievementsTrigger);
					break;
				}
			}
			case UIDialogTriggerType.ITEMS:
			{
				if (!register)
				{
					instance.OnInventoryChange -= new GameApi.PropertyChangeHandler(this.ItemsTrigger);
					break;
				}
				else
				{
					instance.OnInventoryChange += new GameApi.PropertyChangeHandler(this.ItemsTrigger);
					break;
				}
			}
			case UIDialogTriggerType.TILE_VISIBLE:
			{
				if (!register)
				{
					ClickableWorldBuilding.OnVisibilityChanged -= new ClickableWorldBuilding.OnClickedHandler(this.TileTrigger);
					break;
				}
				else
				{
					ClickableWorldBuilding.OnVisibilityChanged += new ClickableWorldBuilding.OnClickedHandler(this.TileTrigger);
					break;
				}
			}
			case UIDialogTriggerType.TROOPS:
			{
				if (!register)
				{
					instance.OnPlayerTroopsAdded -= new GameApi.TroopsAddedHandler(this.TroopsTrigger);
					instance.OnPlayerTroopsRemoved -= new GameApi.TroopsRemovedHandler(this.TroopsTrigger);
					break;
				}
				else
				{
					instance.OnPlayerTroopsAdded += new GameApi.TroopsAddedHandler(this.TroopsTrigger);
					instance.OnPlayerTroopsRemoved += new GameApi.TroopsRemovedHandler(this.TroopsTrigger);
					break;
				}
			}
			case UIDialogTriggerType.PLAYERNAME:
			{
				if (!register)
				{
					instance.OnPlayerNameUpdated -= new GameApi.StringPropertyChangedHandler(this.PlayerNameTrigger);
					break;
				}
				else
				{
					instance.OnPlayerNameUpdated += new GameApi.StringPropertyChangedHandler(this.PlayerNameTrigger);
					break;
				}
			}
			case UIDialogTriggerType.SPECIAL_PRESENTS:
			{
				if (!register)
				{
					instance.OnSpecialPresents -= new GameApi.GenericHandler<string[]>(this.SpecialPresentsTrigger);
					break;
				}
				else
				{
					instance.OnSpecialPresents += new GameApi.GenericHandler<string[]>(this.SpecialPresentsTrigger);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Works in two passes, so every Disable call runs before any Enable call for this batch.
	/// Afterwards CheckRename refreshes the rename prompt, which depends on whether a root dialog
	/// is current.
	/// </summary>
	private void CheckDialogs(IEnumerable<UIDialogDefinition> candidates)
	{
		GameApi instance = GameApi.Instance;
		List<UIDialogDefinition> passing = new List<UIDialogDefinition>();
		foreach (UIDialogDefinition candidate in candidates)
		{
			if (!this.ShouldDisplay(instance, candidate))
			{
				candidate.Disable();
			}
			else
			{
				passing.Add(candidate);
			}
		}
		foreach (UIDialogDefinition definition in passing)
		{
			definition.Enable();
		}
		this.CheckRename(null, null);
	}

	private void CheckDialogs(UIDialogManager.UIDialogTriggerType type)
	{
		List<UIDialogDefinition> definitions = null;
		if (this.ByTriggerType.TryGetValue(type, out definitions))
		{
			// A copy of the list is passed, so the list can change during the check without
			// breaking the enumeration. A type with no entry in the index does nothing.
			this.CheckDialogs(definitions.ToArray());
		}
	}

	/// <summary>
	/// yield return null resumes on the next frame, so the check sees the UI after the change that
	/// raised the event. CheckTiles is cleared whichever type ran, which reopens TileTrigger's
	/// gate.
	/// </summary>
	private IEnumerator CheckDialogsNextFrame(UIDialogManager.UIDialogTriggerType type)
	{
		yield return null;
		this.CheckDialogs(type);
		this.CheckTiles = false;
	}

	/// <summary>
	/// Coalesces bursts of events. The first tile visibility change schedules one deferred check,
	/// and later changes are ignored until that check clears CheckTiles. For example, ten buildings
	/// changing visibility in one frame cause a single CheckDialogs(TILE_VISIBLE).
	/// </summary>
	private void TileTrigger(ClickableWorldBuilding building)
	{
		if (!this.CheckTiles)
		{
			this.CheckTiles = true;
			base.StartCoroutine(this.CheckDialogsNextFrame(UIDialogManager.UIDialogTriggerType.TILE_VISIBLE));
		}
	}

	private void SpecialPresentsTrigger(string[] ids)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.SPECIAL_PRESENTS);
	}

	private void PlayerNameTrigger(string newValue, string oldValue)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.PLAYERNAME);
	}

	private void TroopsTrigger(PlayerTroops troops)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.TROOPS);
	}

	private void StoryProgressTrigger(string id)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.STORY);
	}

	private void ItemsTrigger(string key, int quantity, int oldQuantity)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.ITEMS);
	}

	private void AchievementsTrigger(GameApi.AchievementsData data)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.ACHIEVEMENTS);
	}

	private void BuildingTrigger(PlayerBuilding building)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.BUILDING);
	}

	private void ResearchTrigger(string researchKey, int researchLevel)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.RESEARCH);
	}

	/// <summary>
	/// Maps a task's Type string to the trigger type it can affect; any other task type is ignored.
	/// </summary>
	private void TaskTrigger(PlayerTask task)
	{
		string type = task.Type;
		if (type == "UpgradeBuilding")
		{
			this.CheckDialogs(UIDialogManager.UIDialogTriggerType.BUILDING);
		}
		else if (type == "Research")
		{
			this.CheckDialogs(UIDialogManager.UIDialogTriggerType.RESEARCH);
		}
		else if (type == "HireUnits")
		{
			this.CheckDialogs(UIDialogManager.UIDialogTriggerType.UNIT_COUNT);
		}
	}

	private void UnitsTrigger(string key, int quantity, int oldQuantity)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.UNIT_COUNT);
	}

	/// <summary>
	/// For the reserved key, the deleted flag becomes the tutorial state, so removing the key turns
	/// tutorials on. The LOGIN list holds every indexed definition, so any dialog change
	/// re-evaluates all of them.
	/// </summary>
	private void DialogsTrigger(string key, bool deleted)
	{
		if (key == UIDialogManager.PlayerPrefsKey && this._TutorialEnabled != deleted)
		{
			this._TutorialEnabled = deleted;
		}
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.LOGIN);
	}

	/// <summary>
	/// View, tab and action-menu changes defer their check by a frame, while MapViewTrigger below
	/// checks immediately.
	/// </summary>
	private void UIViewTrigger(UIView view, bool visible)
	{
		base.StartCoroutine(this.CheckDialogsNextFrame(UIDialogManager.UIDialogTriggerType.UIVIEW_VISIBLE));
	}

	private void UITabTrigger(UIView view, UITabManager manager, UITabContent content)
	{
		base.StartCoroutine(this.CheckDialogsNextFrame(UIDialogManager.UIDialogTriggerType.UITAB_VISIBLE));
	}

	private void UITabTrigger(UIView view, bool visible)
	{
		base.StartCoroutine(this.CheckDialogsNextFrame(UIDialogManager.UIDialogTriggerType.UITAB_VISIBLE));
	}

	private void MapViewTrigger(bool worldMap, Camera activeCamera)
	{
		this.CheckDialogs(UIDialogManager.UIDialogTriggerType.WORDVIEW_VISIBLE);
	}

	private void AcmTrigger(bool visible)
	{
		base.StartCoroutine(this.CheckDialogsNextFrame(UIDialogManager.UIDialogTriggerType.ACM_VISIBLE));
	}

	/// <summary>
	/// Start first resolves the ViewManager and calls Init on each definition. It then creates the
	/// index with an empty LOGIN list, which AddDefinition, RemoveDefinition and the LOGIN checks
	/// index directly. It reads the tutorial flag and hooks the handlers that stay attached for the
	/// object's whole life. If the player is already logged in, it runs the login handling itself,
	/// since OnLoginStatus may already have fired.
	/// </summary>
	private void Start()
	{
		if (this.ViewManager == null)
		{
			this.ViewManager = base.GetComponent<UIViewManager>();
		}
		if (this.ViewManager == null)
		{
			DisableLogging.Logger.LogWarning("UIDialogManager requires UIViewManager ViewManager");
		}
		UIRootDialogDefinition[] definitions = this.Definitions;
		for (int i = 0; i < definitions.Length; i++)
		{
			definitions[i].Init(this);
		}
		this.ByTriggerType = new Dictionary<UIDialogManager.UIDialogTriggerType, List<UIDialogDefinition>>();
		this.ByTriggerType[UIDialogManager.UIDialogTriggerType.LOGIN] = new List<UIDialogDefinition>();
		GameApi.Instance.OnLoginStatus += new GameApi.LoginStatusHandler(this.OnApiLoginStatus);
		// Tutorials are on unless the reserved key has been acknowledged.
		this._TutorialEnabled = !GameApi.Instance.Dialogs.Contains(UIDialogManager.PlayerPrefsKey);
		DisableLogging.Logger.Log(string.Concat("Tutorials are ", (!this._TutorialEnabled ? "disabled" : "enabled")));
		GameApi.Instance.OnDialogChanged += new GameApi.DialogChangeHandler(this.DialogsTrigger);
		GameApi.Instance.OnPlayerNameUpdated += new GameApi.StringPropertyChangedHandler(this.CheckRename);
		if (GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN)
		{
			this.OnApiLoginStatus(true);
		}
	}

	/// <summary>
	/// Runs the logout path first, which disables the current dialog and drops all trigger
	/// subscriptions, before detaching the handlers that Start attached.
	/// </summary>
	private void OnDestroy()
	{
		this.OnApiLoginStatus(false);
		GameApi.Instance.OnLoginStatus -= new GameApi.LoginStatusHandler(this.OnApiLoginStatus);
		GameApi.Instance.OnDialogChanged -= new GameApi.DialogChangeHandler(this.DialogsTrigger);
		GameApi.Instance.OnPlayerNameUpdated -= new GameApi.StringPropertyChangedHandler(this.CheckRename);
		GameApi.Instance.OnDialogChanged -= new GameApi.DialogChangeHandler(this.DialogsTrigger);
		GameApi.Instance.OnPlayerNameUpdated -= new GameApi.StringPropertyChangedHandler(this.CheckRename);
	}

	/// <summary>
	/// On logout, disables the current root dialog, unregisters every indexed type and resets the
	/// index to an empty LOGIN list. On login, it indexes only definitions whose key is not yet
	/// acknowledged, so their events are never subscribed, and then checks them all through LOGIN.
	/// </summary>
	private void OnApiLoginStatus(bool loggedIn)
	{
		GameApi instance = GameApi.Instance;
		if (!loggedIn)
		{
			if (UIDialogManager.UIRootDialogDefinition.Current != null)
			{
				UIDialogManager.UIRootDialogDefinition.Current.Disable();
			}
			// RegisterTriggerType does not modify the dictionary, so looping over Keys is allowed
			// here; Clear runs only after the loop ends.
			foreach (UIDialogManager.UIDialogTriggerType key in this.ByTriggerType.Keys)
			{
				this.RegisterTriggerType(key, false);
			}
			this.ByTriggerType.Clear();
			this.ByTriggerType[UIDialogManager.UIDialogTriggerType.LOGIN] = new List<UIDialogDefinition>();
		}
		else
		{
			UIRootDialogDefinition[] definitions = this.Definitions;
			for (int i = 0; i < definitions.Length; i++)
			{
				UIRootDialogDefinition definition = definitions[i];
				if (!instance.IsDialogAcknowledged(definition.Key))
				{
					this.AddDefinition(definition);
				}
			}
			this.CheckDialogs(UIDialogManager.UIDialogTriggerType.LOGIN);
		}
		this.CheckRename(null, null);
	}

	/// <summary>
	/// Setting the same value does nothing. A change re-checks all indexed definitions only while
	/// logged in, because the index is empty otherwise. It then stores the new value under the
	/// reserved key through AcknowledgeDialog.
	/// </summary>
	public bool TutorialEnabled
	{
		get
		{
			return this._TutorialEnabled;
		}
		set
		{
			if (this._TutorialEnabled != value)
			{
				this._TutorialEnabled = value;
				if (GameApi.Instance.ConnectionStatus == GameApi.ConnectionStatusType.LOGIN)
				{
					this.CheckDialogs(UIDialogManager.UIDialogTriggerType.LOGIN);
				}
				GameApi.Instance.AcknowledgeDialog(UIDialogManager.PlayerPrefsKey, this._TutorialEnabled);
			}
		}
	}

	/// <summary>
	/// Every definition joins the LOGIN list. Each trigger then adds the definition to its own
	/// type's list, and the type's events are subscribed the first time its list is created. A
	/// definition with two triggers of one type is added to that list twice.
	/// </summary>
	private void AddDefinition(UIDialogManager.UIDialogDefinition def)
	{
		this.ByTriggerType[UIDialogManager.UIDialogTriggerType.LOGIN].Add(def);
		if (def.Triggers != null)
		{
			UIDialogTrigger[] triggers = def.Triggers;
			for (int i = 0; i < triggers.Length; i++)
			{
				UIDialogTrigger trigger = triggers[i];
				List<UIDialogDefinition> definitions = null;
				if (!this.ByTriggerType.TryGetValue(trigger.TriggerType, out definitions))
				{
					definitions = new List<UIDialogDefinition>();
					this.ByTriggerType[trigger.TriggerType] = definitions;
					this.RegisterTriggerType(trigger.TriggerType, true);
				}
				definitions.Add(def);
			}
		}
	}

	/// <summary>
	/// Mirrors AddDefinition. A type is unregistered only when the definition was actually removed
	/// and its list is then empty. An unknown type, or a definition not in the list, leaves the
	/// subscriptions as they are.
	/// </summary>
	private void RemoveDefinition(UIDialogManager.UIDialogDefinition def)
	{
		UIDialogTrigger[] triggers;
		int i;
		if (def.Triggers != null)
		{
			triggers = def.Triggers;
			for (i = 0; i < triggers.Length; i++)
			{
				UIDialogTrigger trigger = triggers[i];
				List<UIDialogDefinition> definitions = null;
				if (this.ByTriggerType.TryGetValue(trigger.TriggerType, out definitions) && definitions.Remove(def) && definitions.Count == 0)
				{
					this.ByTriggerType.Remove(trigger.TriggerType);
					this.RegisterTriggerType(trigger.TriggerType, false);
				}
			}
		}
		this.ByTriggerType[UIDialogManager.UIDialogTriggerType.LOGIN].Remove(def);
	}

	/// <summary>
	/// Shows the rename prompt only when the player name is all digits and no root dialog is
	/// current. For example, "48213" shows it, while "Ann7" hides it. The optional parameters let
	/// this method serve both as the OnPlayerNameUpdated handler and as a direct call. Nothing
	/// happens when RenamePlayer is unset.
	/// </summary>
	private void CheckRename(string newValue = null, string oldValue = null)
	{
		bool unnamed = Regex.IsMatch(GameApi.Instance.PlayerName, "^\\d+$");
		bool noDialogShown = UIDialogManager.UIRootDialogDefinition.Current == null;
		if (this.RenamePlayer != null)
		{
			if (!unnamed || !noDialogShown)
			{
				this.RenamePlayer.Hide();
			}
			else
			{
				this.RenamePlayer.Show(false);
			}
		}
	}

	/// <summary>
	/// Closes the premium product modal first if it is open, so the special overlay is not shown
	/// alongside it. Closing the overlay claims a present by its fixed id and acknowledges
	/// "special_present".
	/// </summary>
	private static void SpecialPresentOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		if (UIViewManager.Instance.ModalPremiumProduct.IsActive)
		{
			UIViewManager.Instance.ModalPremiumProduct.Hide();
		}
		UIOverlay overlay = UIOverlay.Instance;
		// Like the other close callbacks, this one is built once and cached in a static field, so
		// repeated enables reuse a single delegate.
		if (UIDialogManager.SpecialPresentClosed == null)
		{
			UIDialogManager.SpecialPresentClosed = (bool obj) => {
				GameApi.Instance.ClaimPresent("6day_retention");
				GameApi.Instance.AcknowledgeDialog("special_present", false);
			};
		}
		overlay.ShowSpecial(UIDialogManager.SpecialPresentClosed);
	}

	private static void SpecialPresentOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		// This and the other dialog-disable callbacks hide the overlay dialog and turn off its
		// attached collider.
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	/// <summary>
	/// Shows three localized pages in one tutorial dialog; closing it acknowledges "tut_1".
	/// </summary>
	private static void FirstTutorialOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay overlay = UIOverlay.Instance;
		string[] texts = new string[] { GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.1"), GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.2"), GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.3") };
		if (UIDialogManager.FirstTutorialClosed == null)
		{
			UIDialogManager.FirstTutorialClosed = (bool obj) => {
				GameApi.Instance.AcknowledgeDialog("tut_1", false);
			};
		}
		overlay.ShowDialog(texts, true, true, "tutorial_dialog", UIDialogManager.FirstTutorialClosed, false);
	}

	private static void FirstTutorialOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	/// <summary>
	/// Shows a single localized tutorial text; closing it acknowledges "tut_4".
	/// </summary>
	private static void FourthTutorialOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay overlay = UIOverlay.Instance;
		string text = GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.4");
		if (UIDialogManager.FourthTutorialClosed == null)
		{
			UIDialogManager.FourthTutorialClosed = (bool obj) => {
				GameApi.Instance.AcknowledgeDialog("tut_4", false);
			};
		}
		overlay.ShowDialog(text, true, true, "tutorial_dialog", UIDialogManager.FourthTutorialClosed, false);
	}

	private static void FourthTutorialOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	/// <summary>
	/// Points at a scene object found by its absolute hierarchy path. If the object does not exist,
	/// no pointer is shown.
	/// </summary>
	private static void ResourceSlotPointerOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		GameObject slot = GameObject.Find("/BaseMap/EmptySlot_9");
		if (slot != null)
		{
			UIOverlay.Instance.ShowPointer(slot, default(Vector3?), 0f, null);
		}
	}

	private static void ResourceSlotPointerOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// Returns true when any building list entry under the view has the "resource_type1" building
	/// type.
	/// </summary>
	private static bool IsResourceBuildingListed(UIView view)
	{
		UIBuildingListEntry[] entries = view.GetComponentsInChildren<UIBuildingListEntry>();
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i].BuildingType == "resource_type1")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks in the active "BuildingList" view and points at the button of the first entry whose
	/// type is "resource_type1". If no entry matches, no pointer is shown.
	/// </summary>
	private static void ResourceBuildingPointerOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIView view = UIView.ActiveViewForName("BuildingList");
		UIBuildingListEntry[] entries = view.GetComponentsInChildren<UIBuildingListEntry>();
		for (int i = 0; i < entries.Length; i++)
		{
			UIBuildingListEntry entry = entries[i];
			if (entry.BuildingType == "resource_type1")
			{
				UIOverlay.Instance.ShowPointer(entry.GetComponentInChildren<UIButton>().gameObject, default(Vector3?), -90f, null);
				break;
			}
		}
	}

	private static void ResourceBuildingPointerOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// Returns false for any view that has no UIBuildingUpgradeView component, and otherwise
	/// compares its building type.
	/// </summary>
	private static bool IsResourceBuildingUpgradeView(UIView view)
	{
		UIBuildingUpgradeView upgradeView = view.GetComponent<UIBuildingUpgradeView>();
		return upgradeView != null && upgradeView.BuildingType == "resource_type1";
	}

	/// <summary>
	/// Points at the first button named "ButtonPremium" in the active "BuildUpgrade" view.
	/// </summary>
	private static void PremiumUpgradePointerOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIView view = UIView.ActiveViewForName("BuildUpgrade");
		UIButton[] buttons = view.GetComponentsInChildren<UIButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			UIButton button = buttons[i];
			if (button.name == "ButtonPremium")
			{
				UIOverlay.Instance.ShowPointer(button.gameObject, default(Vector3?), 0f, null);
				break;
			}
		}
	}

	private static void PremiumUpgradePointerOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// Closing this dialog acknowledges both "tut_5" and "tut_6", so one close marks both steps as
	/// done.
	/// </summary>
	private static void SixthTutorialOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay overlay = UIOverlay.Instance;
		string text = GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.6");
		if (UIDialogManager.SixthTutorialClosed == null)
		{
			UIDialogManager.SixthTutorialClosed = (bool obj) => {
				GameApi.Instance.AcknowledgeDialog("tut_5", false);
				GameApi.Instance.AcknowledgeDialog("tut_6", false);
			};
		}
		overlay.ShowDialog(text, true, true, "tutorial_dialog", UIDialogManager.SixthTutorialClosed, false);
	}

	private static void SixthTutorialOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void ResearchSlotPointerOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		// Uses the same lookup as the resource slot, with a different object path.
		GameObject slot = GameObject.Find("/BaseMap/EmptySlot_50");
		if (slot != null)
		{
			UIOverlay.Instance.ShowPointer(slot, default(Vector3?), 0f, null);
		}
	}

	/// <summary>
	/// Unlike the resource slot step, this one hides the dialog as well as the pointer.
	/// </summary>
	private static void ResearchSlotPointerOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HidePointer();
		UIOverlay.Instance.HideDialog();
	}

	/// <summary>
	/// Returns true when any building list entry under the view has the "research_lab" building
	/// type.
	/// </summary>
	private static bool IsResearchLabListed(UIView view)
	{
		UIBuildingListEntry[] entries = view.GetComponentsInChildren<UIBuildingListEntry>();
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i].BuildingType == "research_lab")
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Points at the first "research_lab" entry's button and shows tutorial text 7c alongside it.
	/// Closing the dialog acknowledges nothing, so both the pointer and the dialog stay until this
	/// step's OnDisable hides them.
	/// </summary>
	private static void ResearchLabPointerOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIView view = UIView.ActiveViewForName("BuildingList");
		UIBuildingListEntry[] entries = view.GetComponentsInChildren<UIBuildingListEntry>();
		for (int i = 0; i < entries.Length; i++)
		{
			UIBuildingListEntry entry = entries[i];
			if (entry.BuildingType == "research_lab")
			{
				UIOverlay.Instance.ShowPointer(entry.GetComponentInChildren<UIButton>().gameObject, default(Vector3?), -90f, null);
				break;
			}
		}
		UIOverlay overlay = UIOverlay.Instance;
		string text = GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.7c");
		if (UIDialogManager.ResearchLabPointerDialogClosed == null)
		{
			UIDialogManager.ResearchLabPointerDialogClosed = (bool obj) => {
			};
		}
		overlay.ShowDialog(text, false, false, "tutorial_dialog", UIDialogManager.ResearchLabPointerDialogClosed, false);
	}

	private static void ResearchLabPointerOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HidePointer();
		UIOverlay.Instance.HideDialog();
	}

	/// <summary>
	/// Returns false for any view that has no UIBuildingUpgradeView component; otherwise it
	/// compares the building type with "research_lab".
	/// </summary>
	private static bool IsResearchLabUpgradeView(UIView view)
	{
		UIBuildingUpgradeView upgradeView = view.GetComponent<UIBuildingUpgradeView>();
		return upgradeView != null && upgradeView.BuildingType == "research_lab";
	}

	/// <summary>
	/// The button name must equal "Button" exactly, which sets it apart from "ButtonPremium" in the
	/// same view.
	/// </summary>
	private static void UpgradeButtonPointerOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIView view = UIView.ActiveViewForName("BuildUpgrade");
		UIButton[] buttons = view.GetComponentsInChildren<UIButton>();
		for (int i = 0; i < buttons.Length; i++)
		{
			UIButton button = buttons[i];
			if (button.name == "Button")
			{
				UIOverlay.Instance.ShowPointer(button.gameObject, default(Vector3?), 0f, null);
				break;
			}
		}
	}

	private static void UpgradeButtonPointerOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// Searches the task list for an "UpgradeBuilding" task widget that has a "SkipInstant" button.
	/// The first match gets both the pointer and the tutorial 8 dialog, and the method returns at
	/// once. If nothing matches, nothing is shown. Closing the dialog only turns off the overlay
	/// collider and acknowledges nothing.
	/// </summary>
	private static void SkipInstantPointerOnEnable(UIDialogManager.UISubDialogDefinition instance)
	{
		UITaskWidget[] widgets = UITaskList.Instance.GetComponentsInChildren<UITaskWidget>();
		for (int i = 0; i < widgets.Length; i++)
		{
			UITaskWidget widget = widgets[i];
			if (widget.WatchedTask.Type == "UpgradeBuilding")
			{
				UIButton[] buttons = widget.GetComponentsInChildren<UIButton>();
				for (int j = 0; j < buttons.Length; j++)
				{
					UIButton button = buttons[j];
					if (button.name == "SkipInstant")
					{
						UIOverlay.Instance.ShowPointer(button.gameObject, default(Vector3?), 180f, null);
						UIOverlay overlay = UIOverlay.Instance;
						string text = GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.8");
						if (UIDialogManager.SkipInstantPointerDialogClosed == null)
						{
							UIDialogManager.SkipInstantPointerDialogClosed = (bool obj) => {
								UIOverlay.Instance.AttachedCollider.enabled = false;
							};
						}
						overlay.ShowDialog(text, true, true, "tutorial_dialog", UIDialogManager.SkipInstantPointerDialogClosed, false);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides both the pointer and the dialog that the enable callback may have shown.
	/// </summary>
	private static void SkipInstantPointerOnDisable(UIDialogManager.UISubDialogDefinition instance)
	{
		UIOverlay.Instance.HidePointer();
		UIOverlay.Instance.HideDialog();
	}
}
