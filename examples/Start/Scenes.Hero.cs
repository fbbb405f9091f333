/*
 * Builds the hero UI in one pass. BuildHero creates each modal through HeroUi.Closable, attaches
 * its behaviour components, and wires buttons to other views by EventDelegate, so a view that a
 * button targets is built before that button. HeroUi supplies the shared pieces: prefab builders
 * for skill-tree entries, countdown labels, views with a close button, and a coroutine that
 * renames the overview one frame later. The skill-tree tabs are built first, and the active-skill
 * info window reuses them to preselect the ActiveSkills tab. BaseView and WorldView each receive
 * the same hero widget and three active-skill slots.
 */
using System.Collections;
using UnityEngine;

namespace Start
{
    // The hero's part of GameMain: the hero widget and the active-skill slots in both HUDs, the
    // hero button of the bottom menu, and the hero's views: the overview ("UI Root/HeroOverview",
    // UIViewManager.HeroView), the skill tree (HeroResearchOverview, trees from
    // Resources/ResearchTrees/Hero*) with its skill and active-skill details, rename, portrait,
    // recovery, the level-up and wanted-level pop-ups, and the resource choice of the instant
    // resource skill (its buttons activate the skill with the resource type).
    public static partial class Scenes
    {
        static partial void BuildHero(GameObject uiRoot)
        {
            HeroUi.Closable(uiRoot, "LevelUpModal").gameObject.AddComponent<UILevelUp>();
            var wanted = HeroUi.Closable(uiRoot, "WantedLevelUpView").gameObject.AddComponent<UIWantedLevelUp>();
            // The wanted-level pop-up gets a star bar on its StarBar child. The HUD hero widgets
            // and the overview's detention bar use the same UIStarBar component.
            Child(wanted.gameObject, "StarBar").AddComponent<UIStarBar>();

            var rename = HeroUi.Closable(uiRoot, "ModalRenameHero").gameObject.AddComponent<UIChangeHeroName>();
            rename.ItemName = "rename_hero";
            // EventDelegate finds the target method by this string, so each string must match a
            // method name on UIChangeHeroName. There are two ways to pay for a rename, one with an
            // item and one with gold.
            Button(rename.gameObject, "ButtonRenameHeroItem", new EventDelegate(rename, "RequestChangeNameItem"));
            Button(rename.gameObject, "ButtonRenameHeroGold", new EventDelegate(rename, "RequestChangeNameGold"));

            var portraits = HeroUi.Closable(uiRoot, "ModalChangePortrait").gameObject.AddComponent<UIChangeHeroPortrait>();
            // The array length drives the loop, so four sprites give four buttons, Portrait0 to
            // Portrait3, each with its own sprite.
            portraits.Sprites = new UISprite[4];
            for (int i = 0; i < portraits.Sprites.Length; i++)
            {
                var choice = Button(portraits.gameObject, "Portrait" + i, new EventDelegate(portraits, "ApplySpriteIndex"));
                // The click's first parameter is bound to the Index field of a UIHeroPortraitIndex
                // on the same button. ApplySpriteIndex therefore receives the index stored just
                // below; for example, Portrait2 passes 2.
                choice.onClick[0].parameters[0].obj = choice.gameObject.AddComponent<UIHeroPortraitIndex>();
                choice.onClick[0].parameters[0].field = "Index";
                choice.GetComponent<UIHeroPortraitIndex>().Index = i;
                portraits.Sprites[i] = choice.gameObject.AddComponent<UISprite>();
                // Sprites[i] sits on the same object as button i and shows the sprite name that
                // UIHeroPortrait.GetSpriteName gives for that index.
                portraits.Sprites[i].spriteName = UIHeroPortrait.GetSpriteName(i);
            }
            Button(portraits.gameObject, "ButtonPortraitItem", new EventDelegate(portraits, "AcceptWithItem"));
            Button(portraits.gameObject, "ButtonPortraitGold", new EventDelegate(portraits, "AcceptWithCredits"));

            var recovery = HeroUi.Closable(uiRoot, "HeroRecovery").gameObject.AddComponent<UIHeroRecovery>();
            // The detained and free states each get a Text label with its own key.
            Label(Child(recovery.gameObject, "InJailObject"), "Text", "ui.hero_detained");
            Label(Child(recovery.gameObject, "FreeObject"), "Text", "ui.hero_free");

            var skills = HeroUi.Closable(uiRoot, "HeroResearchOverview");
            skills.MainView = true;
            var tabs = Child(skills.gameObject, "Tabs").AddComponent<UITabManager>();
            // These names fix the tab indices: 0 Offensive, 1 Defensive, 2 Economic, 3
            // ActiveSkills. The content objects, tree assets, label keys and TabButtons all share
            // these indices.
            var names = new[] { "Offensive", "Defensive", "Economic", "ActiveSkills" };
            tabs.TabContentObject = new GameObject[names.Length];
            tabs.TabButtons = new UITabButton[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                tabs.TabContentObject[i] = Child(tabs.gameObject, "ScrollView" + names[i]);
                tabs.TabContentObject[i].AddComponent<UIScrollView>();
                var tree = tabs.TabContentObject[i].AddComponent<UISkillTree>();
                // This loads ResearchTrees/HeroOffensive and its siblings. Resources.Load returns
                // null when no asset has that path, which leaves the tree without a structure.
                tree.TreeStructure = Resources.Load<TreeStructureDefinition>("ResearchTrees/Hero" + names[i]);
                // Indices 0 to 2 use the passive skill entry and index 3 the active-skill item. A
                // tab inserted before ActiveSkills would shift which tab gets which prefab.
                tree.EntryPrefab = i < 3 ? HeroUi.HeroSkillEntry() : HeroUi.ActiveSkillItem();
                tree.RootElement = Child(tree.gameObject, "Entries");
                var tabButton = Button(skills.gameObject, "TabButton" + names[i]).gameObject.AddComponent<UITabButton>();
                // SelectTabIndex is added to the button's onClick only after the UITabButton
                // exists, because the delegate targets that component.
                tabButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(tabButton, "SelectTabIndex"));
                tabButton.gameObject.AddComponent<UISprite>();
                // The key is lowercased, so ActiveSkills gives ui.hero_tab_activeskills.
                Label(tabButton.gameObject, "Label", "ui.hero_tab_" + names[i].ToLowerInvariant());
                tabButton.Manager = tabs;
                tabButton.TabContentIndex = i;
                tabs.TabButtons[i] = tabButton;
            }
            var skillDetails = HeroUi.Closable(uiRoot, "HeroSkillDetailModal").gameObject.AddComponent<UIResearchDetailModal>();
            // Each row of the details table is a background sprite with a Level label and a Text
            // label.
            skillDetails.DetailsTableRowPrefab = EngineLoop.Prefab(() =>
            {
                var row = new GameObject("Row");
                row.AddComponent<UISprite>();
                Label(row, "Level");
                Label(row, "Text");
                return row;
            });
            skillDetails.ButtonUpgrade = Button(skillDetails.gameObject, "ButtonLearnSkill", new EventDelegate(skillDetails, "StartUpgrade"));
            skillDetails.ButtonMax = Button(skillDetails.gameObject, "ButtonMaxSkill", new EventDelegate(skillDetails, "MaximiseLevel"));
            var unlock = HeroUi.Closable(uiRoot, "ActiveSkillDetailModal").gameObject.AddComponent<UIActiveSkillModal>();
            unlock.ButtonUpgrade = Button(unlock.gameObject, "ButtonUnlockSkill", new EventDelegate(unlock, "Upgrade"));
            // UIResearchView sits on the skills view's object and gets the two detail modals
            // through the UIView that Closable put on each.
            var research = skills.gameObject.AddComponent<UIResearchView>();
            research.DetailModal = skillDetails.GetComponent<UIView>();
            research.ActiveSkillDetailModal = unlock.GetComponent<UIView>();
            Button(skills.gameObject, "ButtonResetSkillsItem", new EventDelegate(research, "ResetPointsItem"));
            Button(skills.gameObject, "ButtonResetSkillsGold", new EventDelegate(research, "ResetPointsGold"));

            var overview = HeroUi.Closable(uiRoot, "HeroView");
            overview.MainView = true;
            // The level label lives at Content/ContentMain/XPLevel/LabelLevel and is handed to
            // UIHeroOverview below.
            var level = Label(Child(Child(Child(overview.gameObject, "Content"), "ContentMain"), "XPLevel"), "LabelLevel");
            Label(Child(overview.gameObject, "PrisonObject"), "Text", "ui.hero_detained");
            Child(overview.gameObject, "DetentionLevelBar").AddComponent<UIStarBar>();
            var hero = overview.gameObject.AddComponent<UIHeroOverview>();
            hero.HeroLevel = level;
            hero.ModifierPrefab = EngineLoop.Prefab(() =>
            {
                var go = new GameObject("Modifier");
                go.AddComponent<UIModifierWidget>();
                return go;
            });
            Child(overview.gameObject, "Portrait").AddComponent<UISprite>().gameObject.AddComponent<UIHeroPortrait>();
            // These buttons target views built earlier in this method, each shown through its
            // UIView.
            Button(overview.gameObject, "ButtonHeroSkills", new EventDelegate(skills, "Show"));
            Button(overview.gameObject, "ButtonGetXp", new EventDelegate(overview.gameObject.AddComponent<UIButtonGetXp>(), "ClickButton"));
            Button(overview.gameObject, "ButtonRenameHero", new EventDelegate(rename.GetComponent<UIView>(), "Show"));
            Button(overview.gameObject, "ButtonChangePortrait", new EventDelegate(portraits.GetComponent<UIView>(), "Show"));
            // One click fires two delegates: it shows the recovery view and calls OnShowInfo on
            // its component.
            Button(overview.gameObject, "ButtonHeroRecovery", new EventDelegate(recovery.GetComponent<UIView>(), "Show"), new EventDelegate(recovery, "OnShowInfo"));
            // The coroutine is started on UIRoot, so the rename happens on a later frame, after
            // the build has finished.
            uiRoot.GetComponent<UIRoot>().StartCoroutine(HeroUi.Rename(overview.gameObject, "HeroOverview"));
            // BottomMenu/MainMenu must already exist under uiRoot; otherwise Find returns null and
            // the .gameObject access throws.
            Button(uiRoot.transform.Find("BottomMenu/MainMenu").gameObject, "MainMenuButtonHero", new EventDelegate(overview, "Show"));

            var instant = HeroUi.Closable(uiRoot, "SelectInstantResource");
            // There are four buttons, ButtonInstantResource1 to 4. Button i activates
            // act_instantResource with TYPE_i (for example, button 3 sends TYPE_3) and then hides
            // the chooser.
            for (int i = 1; i <= 4; i++)
            {
                // GameApi.Instance is read now, while the scene is built, so it must exist before
                // BuildHero runs.
                var choice = new EventDelegate(GameApi.Instance, "ActivateActiveSkill");
                choice.parameters[0].value = "act_instantResource";
                choice.parameters[1].value = "TYPE_" + i;
                Button(instant.gameObject, "ButtonInstantResource" + i, choice, new EventDelegate(instant, "Hide"));
            }
            var info = HeroUi.Closable(uiRoot, "SkillDetailWindow").gameObject.AddComponent<UIActivateSkillInfo>();
            info.ButtonActivate = Button(info.gameObject, "ButtonActivateSkill", new EventDelegate(info, "Activate"));
            info.HeroSkillView = skills;
            // Index 3 is the ActiveSkills tab button from the tab loop.
            info.PreselectActiveSkillsTab = tabs.TabButtons[3];
            info.LabelCooldown = HeroUi.Countdown(info.gameObject);
            // Both HUDs get an identical widget and slot set, so each component below is created
            // twice.
            foreach (string hud in new[] { "BaseView", "WorldView" })
            {
                var hudRoot = uiRoot.transform.Find(hud).gameObject;
                var widget = Button(Child(hudRoot, "HeroWidget"), null, new EventDelegate(overview, "Show")).gameObject;
                Child(widget, "StarBar").AddComponent<UIStarBar>();
                widget.AddComponent<UIHeroWidget>();
                var slots = Child(hudRoot, "ActiveSkills");
                // Slot objects are numbered 1 to 3 but SlotIndex runs 0 to 2; ActiveSkillSlot1 has
                // index 0.
                for (int i = 0; i < 3; i++)
                {
                    var slot = Child(slots, "ActiveSkillSlot" + (i + 1));
                    slot.AddComponent<UISprite>();
                    var skillSlot = slot.AddComponent<UIActiveSkillSlot>();
                    skillSlot.SlotIndex = i;
                    skillSlot.LabelCooldown = HeroUi.Countdown(slot);
                    Button(slot, null, new EventDelegate(skillSlot, "ShowInfo"));
                }
                // UIActiveSkillsView is added only after its three slots exist.
                slots.AddComponent<UIActiveSkillsView>();
            }
        }

        static class HeroUi
        {
            /// <summary>
            /// Builds the entry prefab for the three passive skill tabs through EngineLoop.Prefab.
            /// HeroSkill marks the research entry as a hero skill, and a click on the entry shows
            /// its details.
            /// </summary>
            public static GameObject HeroSkillEntry()
            {
                return EngineLoop.Prefab(() =>
                {
                    var go = new GameObject("HeroSkillEntry");
                    go.AddComponent<UIArrowConnection>();
                    var entry = go.AddComponent<UIResearchEntry>();
                    entry.HeroSkill = true;
                    Button(go, null, new EventDelegate(entry, "ShowDetails"));
                    return go;
                });
            }

            /// <summary>
            /// Builds the entry prefab for the ActiveSkills tab. It has the same arrow connection,
            /// but UIHeroActiveSkillItem handles the click.
            /// </summary>
            public static GameObject ActiveSkillItem()
            {
                return EngineLoop.Prefab(() =>
                {
                    var go = new GameObject("ActiveSkillItem");
                    go.AddComponent<UIArrowConnection>();
                    Button(go, null, new EventDelegate(go.AddComponent<UIHeroActiveSkillItem>(), "ShowDetails"));
                    return go;
                });
            }

            /// <summary>
            /// Creates a LabelCooldown label under parent and a UICountDown that writes to it. The
            /// skill info window and each HUD slot get one.
            /// </summary>
            public static UICountDown Countdown(GameObject parent)
            {
                var label = Label(parent, "LabelCooldown");
                var countdown = label.gameObject.AddComponent<UICountDown>();
                countdown.Label = label;
                return countdown;
            }

            // A view with its close button.
            public static UIView Closable(GameObject parent, string name)
            {
                var view = View(parent, name);
                // The close button is named Close plus the view name (for example, CloseHeroView)
                // and calls Hide on the view.
                Button(view.gameObject, "Close" + name, new EventDelegate(view, "Hide"));
                return view;
            }

            // The overview is UIViewManager.HeroView by its name while the scene is built; the code
            // finds it as "HeroOverview".
            public static IEnumerator Rename(GameObject go, string name)
            {
                // yield return null resumes on the next frame, so the name changes only after the
                // rest of the build has run.
                yield return null;
                go.name = name;
            }
        }
    }
}
