/*
 * Static handlers for tutorial steps, all driving the shared UIOverlay singleton: it holds one
 * dialog, one pointer and a collider that these steps switch on and off. Dialog steps show
 * localized texts and hand ShowDialog a delegate that acknowledges one or more tutorial keys
 * through GameApi. Hide steps close the dialog and turn off AttachedCollider. Pointer steps find a
 * map slot, menu button, view entry or label and point at it, and a later step hides the pointer
 * again. Bool predicates check that the open view or building menu is the one the tutorial
 * expects. HandleTut10v and HandleTut10w subscribe and then unsubscribe a rewards callback, so
 * they must run as a pair.
 */
using System;
using UnityEngine;
using CALTAVIA.Network.Objects;

public partial class UIDialogManager : MonoBehaviour
{
	/// <summary>
	/// Shows the tutorial.9 text in the overlay. The delegate passed last is handed to ShowDialog
	/// as its callback, and it acknowledges "tut_9" through GameApi.
	/// </summary>
	private static void HandleTut9(UISubDialogDefinition instance)
	{
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.9"),
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_9");
			});
	}

	/// <summary>
	/// Closes the current tutorial dialog and turns off the overlay's collider. The later hide
	/// steps (10r, AchievementsA, E, G, VipA, ProA, ProN, HideoutA, I, R) repeat these two calls in
	/// the same order.
	/// </summary>
	private static void HandleTut10(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTut10a(UISubDialogDefinition instance) {
		// GetBuildingByKey supplies the slot of the research lab, and the map object is found by
		// name under /BaseMap. For example, SlotId 4 gives "/BaseMap/EmptySlot_4". If no object
		// has that path, Find returns null and no pointer is shown.
		BuildingInstance bi = GameApi.Instance.GetBuildingByKey("research_lab");
		GameObject go = GameObject.Find("/BaseMap/EmptySlot_" + bi.SlotId);
		if(go != null)
			UIOverlay.Instance.ShowPointer(go);
	}

	private static void HandleTut10b(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static void HandleTut10d(UISubDialogDefinition instance) {
		// Every button under the action-options menu whose name starts with "ActionResearch" gets
		// its own ShowPointer call, with -90f as the third argument. There is no break, so several
		// matches mean several calls and the last one made wins whatever the overlay keeps.
		foreach(UIButton btn in UIActionOptions.Instance.GetComponentsInChildren<UIButton>())
		{
			if(btn.name.StartsWith("ActionResearch"))
			{
				UIOverlay.Instance.ShowPointer(btn.gameObject, null, -90f);
			}
		}
	}

	private static void HandleTut10e(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static void HandleTut10f(UISubDialogDefinition instance) {
		// Looks in the active "ResearchDetails" view for a UIJumpToView named exactly "ATTACK".
		// The pointer goes on the GameObject of that entry's first child UILabel, and the break
		// stops the search at the first match.
		foreach(UIJumpToView jump in UIView.ActiveViewForName("ResearchDetails").GetComponentsInChildren<UIJumpToView>())
		{
			if(jump.name.Equals("ATTACK"))
			{
				UIOverlay.Instance.ShowPointer(jump.GetComponentInChildren<UILabel>().gameObject);
				break;
			}
		}
	}

	private static void HandleTut10g(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// True only once no "Details" view is active, so the tutorial waits until that view has been
	/// closed.
	/// </summary>
	private static bool UIView_HandleTut10h (UIView view) {
		return UIView.ActiveViewForName("Details") == null;
	}

	private static void HandleTut10i(UISubDialogDefinition instance) {
		// Points at each UIResearchEntry in the active "Research" view whose ResearchKey equals
		// "spying", using the overlay's default pointer placement.
		foreach(UIResearchEntry entry in UIView.ActiveViewForName("Research").GetComponentsInChildren<UIResearchEntry>())
		{
			if(entry.ResearchKey == "spying")
				UIOverlay.Instance.ShowPointer(entry.gameObject);
		}
	}
	
	private static void HandleTut10j(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// True only when the view carries a UIResearchDetailModal whose current definition key is
	/// "spying". Views without that component return false before the key is read.
	/// </summary>
	private static bool UIView_HandleTut10k (UIView view) {
		UIResearchDetailModal modal = view.GetComponent<UIResearchDetailModal>();
		return modal != null && modal.CurrentDefinition.Key == "spying";
	}

	private static void HandleTut10l(UISubDialogDefinition instance) {
		// Points at every button named "ButtonUpgrade" inside the active "Details" view.
		foreach(UIButton button in UIView.ActiveViewForName("Details").GetComponentsInChildren<UIButton>())
		{
			if(button.name == "ButtonUpgrade")
				UIOverlay.Instance.ShowPointer(button.gameObject);
		}
	}

	private static void HandleTut10m(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// Same test as HandleTut10k, but against a UIResearchUpgradeView and its CurrentResearch key.
	/// </summary>
	private static bool UIView_HandleTut10n(UIView view) {
		UIResearchUpgradeView upgrade = view.GetComponent<UIResearchUpgradeView>();
		return upgrade != null && upgrade.CurrentResearch.Key == "spying";
	}

	private static void HandleTut10o(UISubDialogDefinition instance) {
		// Puts the pointer on the first button named "Button" in the active "ResearchUpgrade"
		// view. HandleTut10p hides it again.
		UIView view = UIView.ActiveViewForName("ResearchUpgrade");
		foreach(UIButton button in view.GetComponentsInChildren<UIButton>())
		{
			if(button.name == "Button")
			{
				UIOverlay.Instance.ShowPointer(button.gameObject);
				break;
			}
		}
	}

	private static void HandleTut10p(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// Second research dialog. It shows tutorial.10b, and its callback acknowledges "tut_10".
	/// </summary>
	private static void HandleTut10q(UISubDialogDefinition instance) {
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.10b"),
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_10");
			});
	}

	private static void HandleTut10r(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTut10s(UISubDialogDefinition instance) {
		// Looks up the mission button by its full path under "UI Root". The third argument 180f
		// differs from the -90f used on action menus. A missing button means no pointer.
		GameObject trgt = GameObject.Find("/UI Root/BottomMenu/MainMenu/MainMenuButtonMission");
		if(trgt != null)
			UIOverlay.Instance.ShowPointer(trgt, null, 180f);
	}

	private static void HandleTut10t(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	/// <summary>
	/// Takes the same arguments as a rewards callback (type, args, rewards). It acknowledges
	/// "tut_10a" only when the type string equals "AchievementClaimed" and ignores every other
	/// type.
	/// </summary>
	private static void GameApi_HandleTut10u(string type, object[] args, RewardData[] rewards) {
		if(type == "AchievementClaimed")
			GameApi.Instance.AcknowledgeDialog("tut_10a");
	}

	private static void HandleTut10v(UISubDialogDefinition instance) {
		// Fixed path to the Achievements tab inside the mission overview. It only resolves while
		// that tab's object exists in the hierarchy.
		GameObject page = GameObject.Find("/UI Root/MissionOverview/Content/ContentMain/TabContent/Achievements");
		// If the Achievements page is missing or holds no UIAchievementEntry, entry is null and
		// no pointer is shown.
		UIAchievementEntry achievement = page != null ? page.GetComponentInChildren<UIAchievementEntry>() : null;
		GameObject entry = achievement != null ? achievement.gameObject : null;

		if(entry != null)
		{
			// Casts instance to the stateful definition and adds its State handler to
			// GameApi.OnRewardsReceived. The cast throws if instance is another definition type.
			// The subscription happens only when an entry was found, so without an entry nothing
			// is attached.
			GameApi.Instance.OnRewardsReceived += ((UIStatefulSubDialogDefinition<GameApi.RewardsHandler>)instance).State;
			// The pointer targets the first UIButton inside the first achievement entry, with the
			// same -90f argument as the action-menu pointers.
			UIOverlay.Instance.ShowPointer(entry.GetComponentInChildren<UIButton>().gameObject, null, -90f);
		}
		
	}

	private static void HandleTut10w(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
		// Removes the handler that HandleTut10v added. Removing a delegate that was never added
		// leaves the event unchanged, so this is harmless when 10v found no entry. Skipping this
		// step leaves the handler attached.
		GameApi.Instance.OnRewardsReceived -= ((UIStatefulSubDialogDefinition<GameApi.RewardsHandler>)instance).State;
	}

	private static void HandleTutAchievements(UISubDialogDefinition instance) {
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.achievements"),
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_achievements");
			});
	}

	private static void HandleTutAchievementsA(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutAchievementsB(UISubDialogDefinition instance) {
		// Same mission-button pointer as HandleTut10s, used again in the achievements branch.
		GameObject trgt = GameObject.Find("/UI Root/BottomMenu/MainMenu/MainMenuButtonMission");
		if(trgt != null)
			UIOverlay.Instance.ShowPointer(trgt, null, 180f);
	}

	private static void HandleTutAchievementsC(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static void HandleTutAchievementsD(UISubDialogDefinition instance) {
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.achievements.1"),
			true, true, "tutorial_dialog",
			delegate {
				// Acknowledges both keys in this order: "tut_achievements" again, and then
				// "tut_achievements_1".
				GameApi.Instance.AcknowledgeDialog("tut_achievements");
				GameApi.Instance.AcknowledgeDialog("tut_achievements_1");
			});
	}
	
	private static void HandleTutAchievementsE(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutAchievementsF(UISubDialogDefinition instance) {
		// Shows the tutorial.11 text, and its callback acknowledges "tut_11".
		UIOverlay.Instance.ShowDialog(
			GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.11"),
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_11");
			});
	}
	
	private static void HandleTutAchievementsG(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutVip(UISubDialogDefinition instance) {
		// Uses the ShowDialog overload that takes a string array, here with three localized VIP
		// texts, and acknowledges "tut_vip" through the callback.
		UIOverlay.Instance.ShowDialog(
			new string[] {
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.vip.1"),
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.vip.2"),
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.vip.3")
			},
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_vip");
			});
	}

	private static void HandleTutVipA(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutPro(UISubDialogDefinition instance) {
		// Passes two texts, pro.2 and pro.3, and the callback acknowledges "tut_pro".
		UIOverlay.Instance.ShowDialog(
			new string[] {
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.2"),
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.3"),
			},
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_pro");
			});
	}

	private static void HandleTutProA(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutProB(UISubDialogDefinition instance) {
		// Same slot lookup as HandleTut10a, here for the "boost_storage" building.
		BuildingInstance bi = GameApi.Instance.GetBuildingByKey("boost_storage");
		GameObject go = GameObject.Find("/BaseMap/EmptySlot_" + bi.SlotId);
		if(go != null)
			UIOverlay.Instance.ShowPointer(go);
	}

	private static void HandleTutProC(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static bool UIOverlay_HandleTutProD(UIActionOptions opt) {
		// True when the object the action menu follows has a ClickableBaseBuilding whose slot
		// currently holds a "boost_storage" building. Other targets return false before the slot
		// is read.
		ClickableBaseBuilding cb = opt.UIFollow.target.GetComponent<ClickableBaseBuilding>();
		return cb != null && cb.Slot.CurrentBuildingInstance.Type == "boost_storage";
	}

	private static void HandleTutProF(UISubDialogDefinition instance) {
		// Points at each action-menu button whose name starts with "ActionInfo".
		foreach(UIButton btn in UIActionOptions.Instance.GetComponentsInChildren<UIButton>())
		{
			if(btn.name.StartsWith("ActionInfo"))
			{
				UIOverlay.Instance.ShowPointer(btn.gameObject, null, -90f);
			}
		}
	}

	private static void HandleTutProG(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static bool UIView_HandleTutProH(UIView view) {
		// Searches the whole child hierarchy of the view, so a UIBoostStorage at any depth makes
		// this true.
		UIBoostStorage bs = view.GetComponentInChildren<UIBoostStorage>();
		return bs != null;
	}
	
	private static void HandleTutProI(UISubDialogDefinition instance) {
		// Points at the first button named "Button" in the active "BuildingInfo" view.
		UIView view = UIView.ActiveViewForName("BuildingInfo");
		foreach(UIButton button in view.GetComponentsInChildren<UIButton>())
		{
			if(button.name == "Button")
			{
				UIOverlay.Instance.ShowPointer(button.gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Hides both the pointer and the dialog. Unlike the other hide steps, it leaves the collider
	/// as it is.
	/// </summary>
	private static void HandleTutProJ(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
		UIOverlay.Instance.HideDialog();
	}

	private static void HandleTutProK(UISubDialogDefinition instance) {
		// Finds the first inventory item in "LegendsOverview" whose definition key starts with
		// "professional6Boost_" and shows four texts for it. If no item matches, nothing is shown.
		UIView view = UIView.ActiveViewForName("LegendsOverview");
		foreach(UIInventoryItem item in view.GetComponentsInChildren<UIInventoryItem>())
		{
			if(item.CurrentDefinition.Key.StartsWith("professional6Boost_"))
			{
				UIOverlay.Instance.ShowDialog(
					new string[] {
						GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.8"),
						GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.9"),
						GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.12"),
						GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.13"),
					},
					true, true, "tutorial_dialog",
					delegate {
						// Runs from the dialog callback, after the texts: it turns the collider
						// off and then points at the matched item's first button. The closure
						// captures item, and the break ensures that only one dialog is created.
						UIOverlay.Instance.AttachedCollider.enabled = false;
						UIOverlay.Instance.ShowPointer(item.GetComponentInChildren<UIButton>().gameObject);
					});

				break;
			}
		}
	}

	/// <summary>
	/// Clears all three overlay states set by the step before: pointer, dialog and collider.
	/// </summary>
	private static void HandleTutProL(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutProM(UISubDialogDefinition instance) {
		UIOverlay.Instance.ShowDialog(
			new string[] {
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.15"),
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.pro.16"),
			},
			true, true, "tutorial_dialog",
			delegate {
				// Acknowledges "tut_pro1" and then "tut_pro2" from the same callback.
				GameApi.Instance.AcknowledgeDialog("tut_pro1");
				GameApi.Instance.AcknowledgeDialog("tut_pro2");
			});
	}

	private static void HandleTutProN(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutHideout(UISubDialogDefinition instance) {
		// Opens the hideout branch with two texts, and the callback acknowledges "tut_hideout".
		UIOverlay.Instance.ShowDialog(
			new string[] {
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.hideout.1"),
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.hideout.1a"),
			},
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_hideout");
			});
	}

	private static void HandleTutHideoutA(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutHideoutB(UISubDialogDefinition instance) {
		// First of three rounds (B, J, S) that point at the "unit_factory" slot with the same
		// lookup.
		BuildingInstance bi = GameApi.Instance.GetBuildingByKey("unit_factory");
		GameObject go = GameObject.Find("/BaseMap/EmptySlot_" + bi.SlotId);
		if(go != null)
			UIOverlay.Instance.ShowPointer(go);
	}

	private static void HandleTutHideoutC(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static bool UIOverlay_HandleTutHideoutD(UIActionOptions opt) {
		// Same building-type predicate as HandleTutProD, for "unit_factory". HideoutL and HideoutU
		// repeat it for the later rounds.
		ClickableBaseBuilding cb = opt.UIFollow.target.GetComponent<ClickableBaseBuilding>();
		return cb != null && cb.Slot.CurrentBuildingInstance.Type == "unit_factory";
	}

	private static void HandleTutHideoutF(UISubDialogDefinition instance) {
		// Points at each action-menu button whose name starts with "ActionRecruit". HideoutN and
		// HideoutV repeat this step.
		foreach(UIButton btn in UIActionOptions.Instance.GetComponentsInChildren<UIButton>())
		{
			if(btn.name.StartsWith("ActionRecruit"))
			{
				UIOverlay.Instance.ShowPointer(btn.gameObject, null, -90f);
			}
		}
	}

	private static void HandleTutHideoutG(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static void HandleTutHideoutH(UISubDialogDefinition instance) {
		// Single-text dialog (hideout.2), whose callback acknowledges "tut_hideout_1".
		UIOverlay.Instance.ShowDialog(
			new string[] {
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.hideout.2"),
			},
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_hideout_1");
			});
	}
	
	private static void HandleTutHideoutI(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutHideoutJ(UISubDialogDefinition instance) {
		// Second round pointing at the unit factory, after the hideout.2 dialog.
		BuildingInstance bi = GameApi.Instance.GetBuildingByKey("unit_factory");
		GameObject go = GameObject.Find("/BaseMap/EmptySlot_" + bi.SlotId);
		if(go != null)
			UIOverlay.Instance.ShowPointer(go);
	}

	private static void HandleTutHideoutK(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static bool UIOverlay_HandleTutHideoutL(UIActionOptions opt) {
		ClickableBaseBuilding cb = opt.UIFollow.target.GetComponent<ClickableBaseBuilding>();
		return cb != null && cb.Slot.CurrentBuildingInstance.Type == "unit_factory";
	}

	private static void HandleTutHideoutN(UISubDialogDefinition instance) {
		foreach(UIButton btn in UIActionOptions.Instance.GetComponentsInChildren<UIButton>())
		{
			if(btn.name.StartsWith("ActionRecruit"))
			{
				UIOverlay.Instance.ShowPointer(btn.gameObject, null, -90f);
			}
		}
	}

	private static void HandleTutHideoutO(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static void HandleTutHideoutP(UISubDialogDefinition instance) {
		// Points at every grid entry in "UnitsOverview" whose unit key is "melee_1". It passes a
		// Vector3 of (0.333, -0.333, 0), since the two-argument constructor leaves z at 0, and 0f
		// as the third argument.
		UIView view = UIView.ActiveViewForName("UnitsOverview");
		foreach(UIUnitGridEntry entry in view.GetComponentsInChildren<UIUnitGridEntry>())
		{
			if(entry.DisplayUnitDefinition.Key == "melee_1")
			{
				UIOverlay.Instance.ShowPointer(entry.gameObject, new Vector3(0.333f, -0.333f), 0f);
			}
		}
	}

	private static void HandleTutHideoutPa(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static void HandleTutHideoutQ(UISubDialogDefinition instance) {
		// Single-text dialog (hideout.3), whose callback acknowledges "tut_hideout_2".
		UIOverlay.Instance.ShowDialog(
			new string[] {
				GarnetecLocalization.GetFormattedValue("ui.dialogs.tutorial.hideout.3"),
			},
			true, true, "tutorial_dialog",
			delegate {
				GameApi.Instance.AcknowledgeDialog("tut_hideout_2");
			});
	}

	private static void HandleTutHideoutR(UISubDialogDefinition instance) {
		UIOverlay.Instance.HideDialog();
		UIOverlay.Instance.AttachedCollider.enabled = false;
	}

	private static void HandleTutHideoutS(UISubDialogDefinition instance) {
		// Third round pointing at the unit factory slot.
		BuildingInstance bi = GameApi.Instance.GetBuildingByKey("unit_factory");
		GameObject go = GameObject.Find("/BaseMap/EmptySlot_" + bi.SlotId);
		if(go != null)
			UIOverlay.Instance.ShowPointer(go);
	}

	private static void HandleTutHideoutT(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static bool UIOverlay_HandleTutHideoutU(UIActionOptions opt) {
		ClickableBaseBuilding cb = opt.UIFollow.target.GetComponent<ClickableBaseBuilding>();
		return cb != null && cb.Slot.CurrentBuildingInstance.Type == "unit_factory";
	}

	private static void HandleTutHideoutV(UISubDialogDefinition instance) {
		foreach(UIButton btn in UIActionOptions.Instance.GetComponentsInChildren<UIButton>())
		{
			if(btn.name.StartsWith("ActionRecruit"))
			{
				UIOverlay.Instance.ShowPointer(btn.gameObject, null, -90f);
			}
		}
	}

	private static void HandleTutHideoutW(UISubDialogDefinition instance) {
		UIOverlay.Instance.HidePointer();
	}

	private static void HandleTutHideoutX(UISubDialogDefinition instance) {
		// Repeats the HideoutP pointer on the "melee_1" entries. No step here hides this last
		// pointer.
		UIView view = UIView.ActiveViewForName("UnitsOverview");
		foreach(UIUnitGridEntry entry in view.GetComponentsInChildren<UIUnitGridEntry>())
		{
			if(entry.DisplayUnitDefinition.Key == "melee_1")
			{
				UIOverlay.Instance.ShowPointer(entry.gameObject, new Vector3(0.333f, -0.333f), 0f);
			}
		}
	}

}
