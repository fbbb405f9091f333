/*
 * Builds the table of tutorial and story dialogs that UIDialogManager keeps in Definitions: a
 * fixed array of 50 root definitions, each with a string Key, a list of trigger objects and a
 * Script of sub-dialogs. The root triggers test player state, such as whether the player is named,
 * building and research levels, achievement and item counts, unit counts, story progress, visible
 * views and whether an earlier dialog key has been seen. Each sub-dialog has its own triggers plus
 * OnEnable and OnDisable callbacks. Most OnEnable callbacks take over the back button by pointing
 * UIPaging.Instance.OnBack at a handler that logs and either calls OnSkip or records a jump-back
 * target, and the paired OnDisable hands it back to UIBlurMapUI.Instance.Close or clears it to
 * null. Dialogs are chained through UIDialogDialogTrigger entries that need an earlier key to have
 * been seen, and some steps share state through SeamlessBuildingTutorialState, JumpBackToViewName
 * and JumpBackToState.
 */
using System;
using UnityEngine;
using CALTAVIA.Network.Objects;

public partial class UIDialogManager : MonoBehaviour
{
	/// <summary>
	/// Fills a local array first and assigns it to Definitions only in the last statement, so
	/// Definitions is set once, after every slot has been written.
	/// </summary>
	public UIDialogManager ()
	{
		// The length must cover the highest index written below, which is 49. A new entry needs a
		// larger array, or the write throws IndexOutOfRangeException, and any slot left unwritten
		// stays null.
		UIDialogManager.UIRootDialogDefinition[] definitions = new UIDialogManager.UIRootDialogDefinition[50];
		// Gated by a single special-present trigger that names the present id and needs it to be
		// available; its one sub-dialog adds no conditions of its own.
		definitions[0] = new UIDialogManager.UIRootDialogDefinition {
			Key = "special_present",
			IsSkipDisabled = true,
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogSpecialPresentsTrigger {
					PresentAvailable = true,
					PresentId = "6day_retention"
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					// An empty trigger array gives this step no conditions beyond those of its
					// root definition.
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							// The log text names the dialog, so the console shows which
							// definition's handler took the back press before OnSkip runs.
							Debug.Log("Special present OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Unlike the later tut_ entries, this root has an empty trigger list, so nothing in this
		// table gates it on name, buildings or earlier dialogs.
		definitions[1] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_1",
			IsSkipDisabled = true,
			Triggers = new UIDialogManager.UIDialogTrigger[0],
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_1 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Only the player-name trigger gates this root, and it is the key that tut_5 names in its
		// Seen check.
		definitions[2] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_4",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_4 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Combines three root triggers: the player is named, resource_type1 is at level 0 under EQ
		// with Upgrading false, and tut_4 has been seen.
		definitions[3] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_5",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "resource_type1",
					BuildingLevel = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Upgrading = false
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_4",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					// The first step needs the world view hidden and a view-visibility trigger
					// with no ViewName set; the later steps instead name the BuildingList and
					// BuildUpgrade views.
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						},
						new UIDialogManager.UIDialogUIViewVisibilityTrigger()
					},
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_5 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Together with the SubCondition below, this step needs the
							// BuildingList view and the shared tutorial state to be equal to
							// "resource".
							ViewName = "BuildingList",
							SubCondition =
								// This seamless SubCondition check is strictly necessary because this exact dialog repeats twice
								// in this tutorial. Once for the Resource building, and once for the Academy building.
								(view) => {
									// Reads the shared SeamlessBuildingTutorialState on the
									// manager instance, so this lambda's result depends on
									// whichever step wrote that field last.
									return UIDialogManager.Instance.SeamlessBuildingTutorialState == "resource";
								}
						}
					},
					OnEnable = delegate(object state) {
						// Moves the shared state off "resource" as soon as the step opens, so this
						// step's own SubCondition no longer matches while it runs.
						UIDialogManager.Instance.SeamlessBuildingTutorialState = "academy";
					},
					OnDisable = delegate(object state) {
						// Clears the shared state. null equals neither "resource" nor
						// "research_lab", so the SubConditions in both tut_5 and tut_7 stay false
						// until the field is written again.
						UIDialogManager.Instance.SeamlessBuildingTutorialState = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Same check as the BuildingList step, but for the BuildUpgrade view;
							// both steps read and write the same shared field.
							ViewName = "BuildUpgrade",
							SubCondition = 
								// This seamless SubCondition check is strictly necessary because this exact dialog repeats twice
								// in this tutorial. Once for the Resource building, and once for the Academy building.
								(view) => {
									// Matches only while the shared state is exactly "resource",
									// because string == compares values and a null field gives
									// false.
									return UIDialogManager.Instance.SeamlessBuildingTutorialState == "resource";
								}
						}
					},
					OnEnable = delegate(object state) {
						// Writes "academy", the same change the BuildingList step makes on enable.
						UIDialogManager.Instance.SeamlessBuildingTutorialState = "academy";
					},
					OnDisable = delegate(object state) {
						UIDialogManager.Instance.SeamlessBuildingTutorialState = null;
					}
				}
			}
		};

		// Gated by research_lab at level 0 under EQ and not upgrading, together with
		// resource_type1 above level 0 under GT. For example, resource_type1 at level 1 with
		// research_lab at 0 satisfies both building triggers.
		definitions[4] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_6",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "research_lab",
					BuildingLevel = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Upgrading = false
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "resource_type1",
					BuildingLevel = 0,
					Modifier = UIDialogManager.UIDialogModifierType.GT,
					Upgrading = false
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_6 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Needs the player named, research_lab at level 0 under EQ, tut_6 seen and the world view
		// hidden. The root's building trigger leaves Upgrading unset, while the sub-dialogs below
		// set it explicitly.
		definitions[5] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_7",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "research_lab",
					BuildingLevel = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_6",
					Seen = true
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					// The first step repeats the research_lab level 0 check with Upgrading false,
					// so it stops matching once an upgrade of that building is under way.
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						},
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogBuildingTrigger
						{
							BuildingKey = "research_lab",
							BuildingLevel = 0,
							Modifier = UIDialogManager.UIDialogModifierType.EQ,
							Upgrading = false
						}
					},
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_7 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Three things must match for this step: the BuildingList view, the
							// shared state equal to "research_lab", and research_lab at level 0
							// with no upgrade running.
							ViewName = "BuildingList",
							SubCondition = 
								// This seamless SubCondition check is strictly necessary because this exact dialog repeats twice
								// in this tutorial. Once for the Resource building, and once for the Academy building.
								(view) => {
									// Compares the shared field against "research_lab", the value
									// tut_5's steps never write, so tut_5's "academy" or
									// "resource" leaves this condition false.
									return UIDialogManager.Instance.SeamlessBuildingTutorialState == "research_lab";
								}
						},
						new UIDialogManager.UIDialogBuildingTrigger {
							BuildingKey = "research_lab",
							BuildingLevel = 0,
							Modifier = UIDialogManager.UIDialogModifierType.EQ,
							Upgrading = false
						},
					},
					OnEnable = delegate(object state) {
						// Unlike tut_5, this step writes the same value its SubCondition tests, so
						// the condition still holds while the step is active; OnDisable then
						// resets the field to null.
						UIDialogManager.Instance.SeamlessBuildingTutorialState = "research_lab";
					},
					OnDisable = delegate(object state) {
						UIDialogManager.Instance.SeamlessBuildingTutorialState = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// The BuildUpgrade counterpart of the BuildingList step, with the same
							// shared-state check and the same research_lab level 0, not-upgrading
							// condition.
							ViewName = "BuildUpgrade",
							SubCondition = 
								// This seamless SubCondition check is strictly necessary because this exact dialog repeats twice
								// in this tutorial. Once for the Resource building, and once for the Academy building.
								(view) => {
									return UIDialogManager.Instance.SeamlessBuildingTutorialState == "research_lab";
								}
						},
						new UIDialogManager.UIDialogBuildingTrigger {
							BuildingKey = "research_lab",
							BuildingLevel = 0,
							Modifier = UIDialogManager.UIDialogModifierType.EQ,
							Upgrading = false
						},
					},
					OnEnable = delegate(object state) {
						// Keeps the shared field at "research_lab" while the BuildUpgrade step is
						// open.
						UIDialogManager.Instance.SeamlessBuildingTutorialState = "research_lab";
					},
					OnDisable = delegate(object state) {
						// Clearing the field ends the match for both research_lab steps until the
						// field is set again.
						UIDialogManager.Instance.SeamlessBuildingTutorialState = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogBuildingTrigger {
							// This last step flips Upgrading to true, so it matches once
							// research_lab is still at level 0 but its upgrade has started, the
							// opposite case from the earlier steps.
							BuildingKey = "research_lab",
							BuildingLevel = 0,
							Modifier = UIDialogManager.UIDialogModifierType.EQ,
							Upgrading = true
						}
					},
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							// A separate log text marks this back press as coming from the
							// upgrade-in-progress step rather than the first step.
							Debug.Log("tut_7 OnAcademyBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Needs research_lab at level 1 or above under GTE, the world view hidden and spying
		// research at level 0 under EQ and not upgrading.
		definitions[6] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_9",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "research_lab",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				},
				new UIDialogManager.UIDialogResearchTrigger {
					ResearchKey = "spying",
					ResearchLevel = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Upgrading = false
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					// An empty initializer {} builds the same zero-length array as new
					// UIDialogTrigger[0] used elsewhere.
					Triggers = new UIDialogManager.UIDialogTrigger[] {},
					OnEnable = delegate(object state) {
						// This pair has no comment lines like the others but follows the same
						// pattern: take over back on enable, hand it back to the blur map's Close
						// on disable.
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_9 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};
		
		// Same gates as tut_9, plus tut_9 seen, so this follow-up can only match after tut_9 and
		// while spying research is still at level 0 and not upgrading.
		definitions[7] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_9a",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "research_lab",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_9",
					Seen = true
				},
				new UIDialogManager.UIDialogResearchTrigger {
					ResearchKey = "spying",
					ResearchLevel = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Upgrading = false
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					// The opening step has only a view-visibility trigger with no ViewName; the
					// steps after it name specific views or the action menu option.
					Triggers = new UIDialogManager.UIDialogTrigger[] { 
						new UIDialogManager.UIDialogUIViewVisibilityTrigger()
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_9a OnMainBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogAcmTrigger {
							// Matches when the action context menu shows the Research option; the
							// bare view-visibility trigger sits alongside it.
							Option = ActionOption.Research,
							AcmVisible = true
						},
						new UIDialogManager.UIDialogUIViewVisibilityTrigger()
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack =  delegate {
							Debug.Log("tut_9a OnAcmBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// From this step on, OnDisable sets OnBack to null rather than restoring
						// UIBlurMapUI.Instance.Close, so whatever reads OnBack afterwards finds no
						// handler until another step assigns one.
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Matches while the ResearchDetails view is visible.
							ViewName = "ResearchDetails"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_9a OnDetailsBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUITabVisibilityTrigger {
							// Two triggers on the Research view: the Offensive tab must be
							// visible, and the SubCondition below also needs the current
							// UIResearchContent child to report IsBack as false.
							ViewName = "Research",
							TabName = "Offensive"
						},
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							ViewName = "Research",
							SubCondition = (view) => {
								// Fetches the current child of type UIResearchContent from the
								// view, and the step matches only while its IsBack flag is false.
								return view.GetCurrentViewChild<UIResearchContent>().IsBack == false;
							}
						}
					},
					OnEnable = delegate(object state) {
						// This handler does not call OnSkip. It records the view name
						// "ActionOptions" and the state "WorldView" on the manager as the
						// jump-back target, so the back press is turned into a request to return
						// there.
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_9a JumpBackToActionView");
							UIDialogManager.Instance.JumpBackToViewName = "ActionOptions";
							UIDialogManager.Instance.JumpBackToState = "WorldView";
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// The SubCondition is the method group IsTut9aDetailsVisible declared
							// on this class rather than an inline lambda.
							ViewName = "Details",
							SubCondition = IsTut9aDetailsVisible
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_9a OnDetails2Back");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[]{
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// The SubCondition is the method group IsTut9aResearchUpgradeVisible
							// declared on this class.
							ViewName = "ResearchUpgrade",
							SubCondition = IsTut9aResearchUpgradeVisible
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_9a OnUpgradeBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				}
			}
		};

		// Needs the player named, the achievement trigger at 1 or more under GTE, the Or group
		// below and the world view hidden.
		definitions[8] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_10",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogAchievementTrigger {
					Modifier = UIDialogManager.UIDialogModifierType.GTE,
					Value = 1
				},
				new UIDialogManager.UIDialogOrTrigger {
					Or = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogResearchTrigger {
							// The Or group holds two research triggers. Spying at level 1 or above
							// matches the first; spying at level 0 with an upgrade running matches
							// the second. For example, a player whose spying research is at 0 and
							// still upgrading passes through the second branch.
							ResearchKey = "spying",
							ResearchLevel = 1,
							Modifier = UIDialogManager.UIDialogModifierType.GTE
						},
						new UIDialogManager.UIDialogResearchTrigger {
							ResearchKey = "spying",
							ResearchLevel = 0,
							Modifier = UIDialogManager.UIDialogModifierType.EQ,
							Upgrading = true
						}
					}
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					// The root's triggers do all the gating here, and the single step adds none.
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Besides skipping, this handler opens the missions menu and lines up the
						// achievements tutorial, so a back press here leads into tut_achievements.
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_10 OnBack");
							UIDialogManager.Instance.OnSkip();

							// Open missions menu and seamlessly transition into tutorial_achievements
							UIView view = UIPaging.Instance.GetCurrentView();
							UIMainUI mainView = view.GetComponentInParent<UIMainUI>();
							UIMainGameMenu mainMenu = mainView.Menu;
							mainMenu.OpenGameMissions();
							// Reads mainMenu.Current straight after OpenGameMissions, so it relies
							// on that call having made the missions menu current before
							// GetComponent looks for UIMissionsMenu.
							UIMissionsMenu missionsView = mainMenu.Current.GetComponent<UIMissionsMenu>();

							// Play achievement tutorial again after this for new users
							CanvasGroup achievementsCounter = missionsView.Achievements.gameObject.GetComponent<CanvasGroup>();
							// The local is declared as null first so the anonymous method can
							// refer to itself. C# rejects a lambda that reads a local inside that
							// local's own initializer as unassigned.
							GameLogic.OnFinished ach = null;
							ach = delegate {
								// Unregisters before showing, so the callback runs once per
								// registration even if OnEnableHide fires again.
								achievementsCounter.OnEnableHide.Unregister(ach);
								UIDialogTrigger.Instance.Show("tut_achievements");
							};
							// If the player already has achievement progress, tut_achievements is
							// shown at once; if AchievementProgress is empty, showing waits until
							// the counter's OnEnableHide hook fires.
							if (!GameData.PlayerData.AchievementProgress.IsEmpty()) {
								ach();
							} else {
								achievementsCounter.OnEnableHide.Register(ach);
							}
						};
					},
					OnDisable = delegate(object state) {
						// Restores the blur map's Close as the back handler when this step ends.
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Same gates as tut_10 plus tut_10 seen, so this follow-up needs the same achievement and
		// spying research conditions to still hold.
		definitions[9] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_10a",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogAchievementTrigger {
					Modifier = UIDialogManager.UIDialogModifierType.GTE,
					Value = 1
				},
				new UIDialogManager.UIDialogOrTrigger {
					Or = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogResearchTrigger {
							ResearchKey = "spying",
							ResearchLevel = 1,
							Modifier = UIDialogManager.UIDialogModifierType.GTE
						},
						new UIDialogManager.UIDialogResearchTrigger {
							ResearchKey = "spying",
							ResearchLevel = 0,
							Modifier = UIDialogManager.UIDialogModifierType.EQ,
							Upgrading = true
						}
					}
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_10",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					// The first step has only the bare view-visibility trigger, and its OnDisable
					// restores Close rather than clearing to null.
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger()
					},
					OnEnable = delegate (object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_10a OnMainBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UIStatefulSubDialogDefinition<GameApi.RewardsHandler> {
					State = OnTut10aRewards,
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUITabVisibilityTrigger {
							// Matches on a tab rather than a whole view: the Achievements tab of
							// MissionOverview.
							ViewName = "MissionOverview",
							TabName = "Achievements"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_10a OnAchievementBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Clears OnBack to null when the achievements step ends.
						UIPaging.Instance.OnBack = null;
					}
				}
			}
		};

		// Gated on the achievement trigger at 12 or more under GTE, player named and world view
		// hidden. tut_10's back handler also shows this key directly through
		// UIDialogTrigger.Instance.Show.
		definitions[10] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_achievements",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogAchievementTrigger {
					Modifier = UIDialogManager.UIDialogModifierType.GTE,
					Value = 12
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_achievements OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Same gates as tut_achievements plus tut_achievements seen.
		definitions[11] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_achievements_1",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogAchievementTrigger {
					Modifier = UIDialogManager.UIDialogModifierType.GTE,
					Value = 12
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_achievements",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger()
					},
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_achievements_1 OnMainBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUITabVisibilityTrigger {
							// Waits for the Achievements tab of MissionOverview, the same tab
							// tut_10a's stateful step uses.
							ViewName = "MissionOverview",
							TabName = "Achievements"
						}
					},
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_achievements_1 OnAchievementBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Needs only the player named and tut_10a seen.
		definitions[12] = new UIDialogManager.UIRootDialogDefinition {
			Key = "tut_11",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_10a",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_11 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
						// This handler acts only when the player is viewing a village other than
						// the home village; with VillageId equal to HomeVillageId the back press
						// does nothing here.
						UIPaging.Instance.OnBack = delegate {
							if (PlayerManager.Instance.VillageId != PlayerManager.Instance.HomeVillageId)
							{
								// Restores Close before starting the trip home, so a later back
								// press goes to the blur map rather than re-entering this handler.
								UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
								// PendingActions is a dictionary keyed by village id. An entry for
								// the home village makes the handler only log; otherwise it starts
								// GoThroughHomeSequence and opens the game menu.
								if (!PlayerManager.Instance.PendingActions.ContainsKey(PlayerManager.Instance.HomeVillageId))
								{
									GoThroughHomeSequence.Start();
									// The method group NavigateGameWorldView is wrapped in a
									// System.Action and passed to OpenGameMenu as its argument.
									UIMainGameMenu.Instance.OpenGameMenu(new System.Action(UIMainGameMenu.Instance.NavigateGameWorldView));
								}
								else
								{
									FFDebug.Info("TUT", "Still retreating");
								}
							}
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Tutorial for VIP Shop
		definitions[13] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_vip",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					// Besides the name check, this root is gated by the VipOverview view being
					// visible rather than by building or research progress.
					IsNamed = true
				},
				new UIDialogManager.UIDialogUIViewVisibilityTrigger() {
					ViewName = "VipOverview"
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					// The single step has no triggers of its own, and its back handler and revert
					// follow the common pattern.
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Vip Shop OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Tutorial for Pro Shop
		definitions[14] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pro",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					// Needs boost_storage at level 1 or above, the world view hidden, and exactly
					// one professional6Boost_1 item under EQ.
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "boost_storage",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				},
				new UIDialogManager.UIDialogItemTrigger() {
					Key = "professional6Boost_1",
					Count = 1,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger()
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pro OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Clears OnBack to null on disable rather than restoring Close.
						UIPaging.Instance.OnBack = null;
					}
				}
			}
		};

		// Same gates as tut_pro plus tut_pro seen, so it needs the item count to still be exactly
		// 1.
		definitions[15] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pro1",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "boost_storage",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_pro",
					Seen = true
				},
				new UIDialogManager.UIDialogWorldMapTrigger {
					WorldViewVisible = false
				},
				new UIDialogManager.UIDialogItemTrigger() {
					Key = "professional6Boost_1",
					Count = 1,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger()
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pro1 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[]{
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogAcmTrigger {
							Option = ActionOption.Info,
							AcmVisible = true,
							SubCondition = (view) => {
								// The action menu step needs the Info option shown and the view in
								// its "Default" state.
								return view.IsCurrentState("Default");
							}
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack =  delegate {
							Debug.Log("Pro1 OnAcmBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// The BuildingInfo step also needs the view in its "Default" state,
							// the same check used for the action menu step.
							ViewName = "BuildingInfo",
							SubCondition = (view) => {
								return view.IsCurrentState("Default");
							}
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pro1 OnInfoBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Matches while LegendsOverview is visible. Its log text is the same
							// "Pro1 OnBack" as the first step, so the log alone does not tell
							// these two apart.
							ViewName = "LegendsOverview"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pro1 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				}
			}
		};

		// Gated on tut_pro seen and a professional6Boost_1 count of 0 under EQ. The item rule is
		// the inverse of tut_pro and tut_pro1, which need a count of exactly 1, and this root has
		// no boost_storage or world-map trigger.
		definitions[16] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pro2",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_pro",
					Seen = true
				},
				new UIDialogManager.UIDialogItemTrigger() {
					Key = "professional6Boost_1",
					Count = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_pro2 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Needs the player named, hq at level 4 or below under LTE, a unit count of 0 under EQ
		// with Hiring false, and unit_factory at level 1 or above. For example, hq at level 3 with
		// no units and no hiring passes the first two checks.
		definitions[17] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_hideout",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "hq",
					BuildingLevel = 4,
					Modifier = UIDialogManager.UIDialogModifierType.LTE
				},
				new UIDialogManager.UIDialogUnitCountTrigger() {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Hiring = false
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "unit_factory",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Hideout OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Repeats the tut_hideout gates and adds tut_hideout seen.
		definitions[18] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_hideout_1",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "hq",
					BuildingLevel = 4,
					Modifier = UIDialogManager.UIDialogModifierType.LTE
				},
				new UIDialogManager.UIDialogUnitCountTrigger() {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Hiring = false
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "unit_factory",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_hideout",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					// The opening step needs the bare view-visibility trigger and the world view
					// hidden.
					Triggers = new UIDialogManager.UIDialogTrigger[] { 
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_1 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[]{
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						},
						new UIDialogManager.UIDialogAcmTrigger {
							Option = ActionOption.Recruit,
							AcmVisible = true,
							SubCondition = (view) => {
								// Both parts must hold. && short-circuits, so the Default-state
								// check runs only once the current UIActionOptions child has
								// Recruit selected, and that check first casts the view with as to
								// CALTAVIA.UI.InWorldPanel.
								return view.GetCurrentViewChild<UIActionOptions>().SelectedOption == ActionOption.Recruit
									&& (view as CALTAVIA.UI.InWorldPanel).IsCurrentState("Default");
							}
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack =  delegate {
							Debug.Log("tut_hideout_1 OnUnitsBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Matches while UnitsOverview is visible.
							ViewName = "UnitsOverview"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_1 UnitsOverview!");
							// Records UnitsOverview as the jump-back target with a null state
							// instead of skipping, so back from this view asks to return to the
							// same view.
							UIDialogManager.Instance.JumpBackToViewName = "UnitsOverview";
							UIDialogManager.Instance.JumpBackToState = null;
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				}
			}
		};

		// Repeats the tut_hideout gates and adds tut_hideout_1 seen.
		definitions[19] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_hideout_2",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "hq",
					BuildingLevel = 4,
					Modifier = UIDialogManager.UIDialogModifierType.LTE
				},
				new UIDialogManager.UIDialogUnitCountTrigger() {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Hiring = false
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "unit_factory",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_hideout_1",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] { 
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_2 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[]{
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						},
						new UIDialogManager.UIDialogAcmTrigger {
							Option = ActionOption.Recruit,
							AcmVisible = true,
							SubCondition = (view) => {
								return view.GetCurrentViewChild<UIActionOptions>().SelectedOption == ActionOption.Recruit
									&& (view as CALTAVIA.UI.InWorldPanel).IsCurrentState("Default");
							}
						}
					},
					OnEnable = delegate(object state) {
						// Same action menu handler as tut_hideout_1, with this dialog's name in
						// the log text.
						UIPaging.Instance.OnBack =  delegate {
							Debug.Log("tut_hideout_2 OnUnitsBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							ViewName = "UnitsOverview"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_2 UnitsOverview!");
							UIDialogManager.Instance.JumpBackToViewName = "UnitsOverview";
							UIDialogManager.Instance.JumpBackToState = null;
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UIStatefulSubDialogDefinition<UIDialogManager._UnitsRecruitmentState> {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// A stateful step typed on _UnitsRecruitmentState that matches while
							// UnitsRecruitment is visible; its OnDisable is the
							// OnHideout2RecruitmentDisabled method on this class rather than an
							// inline delegate.
							ViewName = "UnitsRecruitment"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_2 UnitsRecruitment");
							// Back from recruitment is redirected to UnitsOverview with a null
							// state, the same target as the step before.
							UIDialogManager.Instance.JumpBackToViewName = "UnitsOverview";
							UIDialogManager.Instance.JumpBackToState = null;
						};
					},
					OnDisable = OnHideout2RecruitmentDisabled
				}
			}
		};

		// Repeats the tut_hideout gates and adds tut_hideout_2 seen.
		definitions[20] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_hideout_3",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "hq",
					BuildingLevel = 4,
					Modifier = UIDialogManager.UIDialogModifierType.LTE
				},
				new UIDialogManager.UIDialogUnitCountTrigger() {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Hiring = false
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "unit_factory",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_hideout_2",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[] { 
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_3 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[]{
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						},
						new UIDialogManager.UIDialogAcmTrigger {
							Option = ActionOption.Recruit,
							AcmVisible = true,
							SubCondition = (view) => {
								return view.GetCurrentViewChild<UIActionOptions>().SelectedOption == ActionOption.Recruit
									&& (view as CALTAVIA.UI.InWorldPanel).IsCurrentState("Default");
							}
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack =  delegate {
							Debug.Log("tut_hideout_3 OnUnitsBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							ViewName = "UnitsOverview"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_3 UnitsOverview!");
							UIDialogManager.Instance.JumpBackToViewName = "UnitsOverview";
							UIDialogManager.Instance.JumpBackToState = null;
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UIStatefulSubDialogDefinition<UIDialogManager._UnitsRecruitmentState> {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							ViewName = "UnitsRecruitment"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_3 UnitsRecruitment");
							UIDialogManager.Instance.JumpBackToViewName = "UnitsOverview";
							UIDialogManager.Instance.JumpBackToState = null;
						};
					},
					OnDisable = delegate(object state) {
						// Clears the back handler before asking the trigger system to re-evaluate,
						// so the next dialog can install its own handler.
						UIPaging.Instance.OnBack = null;

						// Finish tut_hideout_2 again after each recruit queue, tutorial will skip queued recruits automatically.
						UIDialogTrigger.Instance.Check();
					}
				}
			}
		};

		// The hideout gates again, but with Hiring set to true on the unit-count trigger, so this
		// root covers the case where units are being recruited. It needs tut_hideout_2 seen, not
		// tut_hideout_3.
		definitions[21] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_hideout_4",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "hq",
					BuildingLevel = 4,
					Modifier = UIDialogManager.UIDialogModifierType.LTE
				},
				new UIDialogManager.UIDialogUnitCountTrigger() {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ,
					Hiring = true
				},
				new UIDialogManager.UIDialogBuildingTrigger() {
					BuildingKey = "unit_factory",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_hideout_2",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UIStatefulSubDialogDefinition<UIDialogManager._UnitsRecruitmentState> {
					// A single stateful step typed on _UnitsRecruitmentState with no triggers of
					// its own.
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("tut_hideout_4 UnitsRecruitment");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				}
			}
		};

		// Needs the player named, story progress at 0 under EQ, a unit count above 0 under GT and
		// vehicle_speed at level 1 or above.
		definitions[22] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pve",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogStoryTrigger {
					StoryProgress = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				},
				new UIDialogManager.UIDialogUnitCountTrigger {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.GT
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "vehicle_speed",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Its trigger list starts with the story check, then tut_pve seen, the unit count above 0
		// and the vehicle_speed building.
		definitions[23] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pve2",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogStoryTrigger {
					StoryProgress = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_pve",
					Seen = true
				},
				new UIDialogManager.UIDialogUnitCountTrigger {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.GT
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "vehicle_speed",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve2 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Same conditions as tut_pve with the name check, plus tut_pve2 seen.
		definitions[24] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pve3",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogStoryTrigger {
					StoryProgress = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_pve2",
					Seen = true
				},
				new UIDialogManager.UIDialogUnitCountTrigger {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.GT
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "vehicle_speed",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve3 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// Needs tut_pve3 seen and the usual story, unit and building gates, plus a troops trigger
		// with ShouldApply false and the SubCondition below.
		definitions[25] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pve4",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogStoryTrigger {
					StoryProgress = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_pve3",
					Seen = true
				},
				new UIDialogManager.UIDialogUnitCountTrigger {
					UnitCount = 0,
					Modifier = UIDialogManager.UIDialogModifierType.GT
				},
				new UIDialogManager.UIDialogBuildingTrigger {
					BuildingKey = "vehicle_speed",
					BuildingLevel = 1,
					Modifier = UIDialogManager.UIDialogModifierType.GTE
				},
				new UIDialogManager.UIDialogTroopsTrigger {
					ShouldApply = false,
					SubCondition = (PlayerTroops troops) => {
						// The lambda needs VisibleVillageId above -1 and IsGhostTroop returning
						// false for the troops passed in.
						return VisibleVillageId > -1 && !IsGhostTroop(troops);
					}
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					// The first step needs the world view hidden; the next two steps switch to the
					// world view and test whether a PVE tile is visible.
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = false
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve4 MainOnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Restores Close as the back handler on disable, as the next three steps
						// also do.
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = true
						}, new UIDialogManager.UIDialogPveTileVisible {
							Visible = false
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve4 2OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] { 
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Matches while the Bookmarks view is visible.
							ViewName = "Bookmarks"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve4 3OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger(),
						new UIDialogManager.UIDialogWorldMapTrigger {
							WorldViewVisible = true
						}, new UIDialogManager.UIDialogPveTileVisible {
							Visible = true
						}
					},
					OnEnable = delegate(object state) {
						// This step matches once a PVE tile is visible on the world view.
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve4 4OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				},
				new UIDialogManager.UISubDialogDefinition() {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogAcmTrigger {
							Option = ActionOption.Attack,
							AcmVisible = true,
							SubCondition = (view) => {
								// The Attack action menu step needs the view in its "Default"
								// state, and from here OnDisable clears OnBack to null.
								return view.IsCurrentState("Default");
							}
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack =  delegate {
							Debug.Log("Pve4 6OnAcmBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UISubDialogDefinition {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// Matches while UnitsPrepareMarch is visible; the log text marks it as
							// the quick-select step.
							ViewName = "UnitsPrepareMarch"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve4 Quick-Select-OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				},
				new UIDialogManager.UIStatefulSubDialogDefinition<UIDialogManager._UnitsStartMarchState>() {
					Triggers = new UIDialogManager.UIDialogTrigger[] {
						new UIDialogManager.UIDialogUIViewVisibilityTrigger {
							// A stateful step typed on _UnitsStartMarchState that matches while
							// UnitsStartMarch is visible.
							ViewName = "UnitsStartMarch"
						}
					},
					OnEnable = delegate(object state) {
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve4 5OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						UIPaging.Instance.OnBack = null;
					}
				}
			}
		};

		// Needs the player named, story progress 0, tut_pve3 seen (not tut_pve4) and a troops
		// trigger with ShouldApply true and the SubCondition below.
		definitions[26] = new UIDialogManager.UIRootDialogDefinition() {
			Key = "tut_pve5",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogPlayerNameTrigger {
					IsNamed = true
				},
				new UIDialogManager.UIDialogStoryTrigger {
					StoryProgress = 0,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "tut_pve3",
					Seen = true
				},
				new UIDialogManager.UIDialogTroopsTrigger {
					ShouldApply = true,
					SubCondition = (PlayerTroops troops) => {
						// All four parts must hold. For example, with VisibleVillageId 42 the
						// troops match only if OwnerVillageId is 42, IsGhostTroop returns false,
						// and OwnerPlayerId differs from the current player's id.
						return VisibleVillageId > -1 && troops.OwnerVillageId == VisibleVillageId 
							&& !IsGhostTroop(troops) && troops.OwnerPlayerId != PlayerManager.Instance.PlayerId;
					}
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					// This sub-dialog sets no Triggers in its initializer, unlike the others,
					// which set at least an empty array.
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Pve5 OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// CreatePveStory fills slot 27 for story 1. Slot 28 holds the hand-written story_1a, and
		// stories 2 to 22 take slots 29 to 49.
		definitions[27] = this.CreatePveStory(1);

		// A hand-written story entry with IsStory and IsSkipDisabled set, gated on story progress
		// equal to 1 and the dialog keyed "story_1" having been seen.
		definitions[28] = new UIDialogManager.UIRootDialogDefinition() {
			IsStory = true,
			IsSkipDisabled = true,
			Key = "story_1a",
			Triggers = new UIDialogManager.UIDialogTrigger[] {
				new UIDialogManager.UIDialogStoryTrigger {
					StoryProgress = 1,
					Modifier = UIDialogManager.UIDialogModifierType.EQ
				},
				new UIDialogManager.UIDialogDialogTrigger {
					Key = "story_1",
					Seen = true
				}
			},
			Script = new UIDialogManager.UISubDialogDefinition[] {
				new UIDialogManager.UISubDialogDefinition() {
					// The single step has no triggers of its own and follows the common
					// back-button pattern.
					Triggers = new UIDialogManager.UIDialogTrigger[0],
					OnEnable = delegate(object state) {
						// Switch BackButton behaviour
						UIPaging.Instance.OnBack = delegate {
							Debug.Log("Story1a OnBack");
							UIDialogManager.Instance.OnSkip();
						};
					},
					OnDisable = delegate(object state) {
						// Revert BackButton behaviour
						UIPaging.Instance.OnBack = UIBlurMapUI.Instance.Close;
					}
				}
			}
		};

		// From here the slot index is the story number plus 27. For example, story 2 lands in slot
		// 29 and story 22 in slot 49.
		definitions[29] = this.CreatePveStory(2);
		definitions[30] = this.CreatePveStory(3);
		definitions[31] = this.CreatePveStory(4);
		definitions[32] = this.CreatePveStory(5);
		definitions[33] = this.CreatePveStory(6);
		definitions[34] = this.CreatePveStory(7);
		definitions[35] = this.CreatePveStory(8);
		definitions[36] = this.CreatePveStory(9);
		definitions[37] = this.CreatePveStory(10);
		definitions[38] = this.CreatePveStory(11);
		definitions[39] = this.CreatePveStory(12);
		definitions[40] = this.CreatePveStory(13);
		definitions[41] = this.CreatePveStory(14);
		definitions[42] = this.CreatePveStory(15);
		definitions[43] = this.CreatePveStory(16);
		definitions[44] = this.CreatePveStory(17);
		definitions[45] = this.CreatePveStory(18);
		definitions[46] = this.CreatePveStory(19);
		definitions[47] = this.CreatePveStory(20);
		definitions[48] = this.CreatePveStory(21);
		// Story 22 fills slot 49, the last slot of the 50-element array.
		definitions[49] = this.CreatePveStory(22);

		// Publishes the completed table. Until this assignment runs, Definitions does not hold any
		// of the entries built above.
		Definitions = definitions;
	}
}
