/*
 * Assembles the base scene: BuildBase makes one building prefab per type, lays sixteen slots out
 * on the base map, sets up the camera and the HUD, then builds the building, level, info,
 * demolish, research, unit, recruitment and hospital views, passing shared prefabs and the
 * research views along. Components are attached by Type lists through the Child and View
 * overloads, and clicks are bound by method name with NGUI EventDelegates. The views UIViewManager
 * needs are not assigned directly: a ViewLinks object holds a lambda over them and hands them to
 * the manager it finds on Awake.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALTAVIA.Network.Messages;
using UnityEngine;

namespace Start
{
    // The base: the map with its building slots ("/BaseMap/EmptySlot_N"), the action menu over a
    // selected building, the resource bar and task list in the base HUD, and the views of building,
    // research, recruitment and hospital. Views the tutorials find by their scene names
    // ("BuildingList", "BuildUpgrade", "BuildingInfo", "ResearchDetails", "Research", "Details",
    // "ResearchUpgrade", "UnitsOverview", "UnitsRecruitment") are linked to UIViewManager's fields
    // by ViewLinks; the others are named after those fields.
    public static partial class Scenes
    {
        /// <summary>
        /// The order here is the order of the building prefabs every slot gets, and the count sizes
        /// UIBuildingSprite's array below: 17 types give 20 entries.
        /// </summary>
        static readonly string[] BuildingTypes = { "hq", "resource_type1", "resource_type2", "resource_type3", "resource_type4", "resource_type5", "unit_factory", "unit_recovery", "trap_factory", "research_lab", "intelligence_agency", "resource_protection", "guest_troops_lodging", "resource_transfer", "boost_storage", "hero_recovery", "equipment_factory" };

        static partial void BuildBase(GameObject uiRoot)
        {
            // One prefab per building type in BuildingTypes order; all slots share this one array.
            var buildings = BuildingTypes.Select(BuildingPrefab).ToArray();
            // GameObject.Find returns only active objects and null when none match, so an inactive
            // or missing BaseMap makes AddComponent throw.
            var map = GameObject.Find("BaseMap");
            map.AddComponent<BaseMap>();
            // Sixteen slots; the index gives each slot's grid position and, except for research,
            // its id.
            var slots = new[] { BuildingCategory.MainBuilding, BuildingCategory.Other, BuildingCategory.Other, BuildingCategory.Other, BuildingCategory.Traps, BuildingCategory.Lodging, BuildingCategory.Transfer, BuildingCategory.Boosts, BuildingCategory.Resource, BuildingCategory.Resource, BuildingCategory.Resource, BuildingCategory.Resource, BuildingCategory.Resource, BuildingCategory.HeroRecovery, BuildingCategory.EquipmentFactory, BuildingCategory.Research };
            for (int i = 0; i < slots.Length; i++)
            {
                // Ids run 1 to 15 by index, but the research slot (index 15) gets 50 instead of
                // 16, so its object is EmptySlot_50.
                int id = slots[i] == BuildingCategory.Research ? 50 : i + 1;
                var slot = Child(map, "EmptySlot_" + id, typeof(BaseBuildingSlot)).GetComponent<BaseBuildingSlot>();
                // The slot's Slot field points at the slot itself.
                slot.Slot = slot;
                // Each empty slot shows a renderer whose single sprite is named EmptySlot.
                slot.Renderer = Renderer(slot.gameObject, "EmptySlot");
                slot.Id = id;
                slot.Category = slots[i];
                slot.BuildingPrefabs = buildings;
                // Four slots per row: x = i % 4 * 5 - 7.5 gives -7.5, -2.5, 2.5, 7.5 and y = i / 4
                // * 4 - 6, with integer division, gives -6, -2, 2, 6; slot index 5 sits at (-2.5,
                // -2).
                slot.transform.localPosition = new Vector3(i % 4 * 5f - 7.5f, i / 4 * 4f - 6f, 0f);
            }

            var camera = GameObject.Find("BaseCamera");
            // Unity's Camera.main returns an enabled camera tagged MainCamera, so the tag makes
            // BaseCamera the one that property finds.
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            // CameraMovementController must already be on BaseCamera; GetComponent returns null
            // otherwise and the next line throws.
            var movement = camera.GetComponent<CameraMovementController>();
            // Panning stays within ±20 by ±15 and the orthographic size between 3 and 8.
            movement.MinPosition = new Vector3(-20f, -15f, 0f);
            movement.MaxPosition = new Vector3(20f, 15f, 0f);
            movement.OrthoSizeMin = 3f;
            movement.OrthoSizeMax = 8f;
            movement.DistanceEventTrigger = 20f;
            var baseUi = GameObject.Find("UI Root/BaseView");

            var options = Child(baseUi, "ActionOptions", typeof(UIFollowTarget), typeof(UITweenGroup), typeof(UIActionOptions)).GetComponent<UIActionOptions>();
            options.Grid = Child(options.gameObject, "Grid", typeof(UIGrid)).GetComponent<UIGrid>();
            // Tween is the tween group on the options object itself, not on a child.
            options.Tween = options.GetComponent<UITweenGroup>();
            // Maps each ActionOption to a button prefab whose click calls the named method on its
            // UIActionButtons; every option that BuildingPrefab can give a building has an entry
            // here.
            options.OptionMapping = new[]
            {
                Option(ActionOption.Upgrade, "ButtonUpgrade", "ShowUpgradeMenu"),
                Option(ActionOption.Info, "ButtonInfo", "ClickInfo"),
                Option(ActionOption.Recruit, "ButtonRecruit", "ClickBuildingRecruit"),
                Option(ActionOption.Research, "ButtonResearch", "ClickResearch"),
                Option(ActionOption.Destroy, "ButtonDestroy", "ClickBuildingDestroy"),
                Option(ActionOption.Hospital, "ButtonHospital", "ClickBuildingHospital"),
                Option(ActionOption.DefenseUnits, "ButtonTraps", "ClickShowDefenseUnits"),
            };
            // Unity throws when a tag is assigned that is not defined in the project's tag list,
            // so UILabelPool must be defined there.
            Child(baseUi, "LabelPool").tag = "UILabelPool";

            BuildResourceBar(uiRoot, baseUi);
            BuildTaskList(baseUi);
            Child(baseUi, "PlayerPower", typeof(UILabel), typeof(UIPlayerPowerLabel));

            // Made once and shared by the building upgrade view and the research upgrade view.
            var modifierPrefab = EngineLoop.Prefab(() => new GameObject("Modifier", typeof(UIModifierWidget)));
            var requirementPrefab = EngineLoop.Prefab(() => new GameObject("Requirement", typeof(UIRequirementWidget)));

            var list = View(uiRoot, "BuildingList", typeof(UIBuildingListView)).GetComponent<UIBuildingListView>();
            list.TableRoot = Child(list.gameObject, "Table", typeof(UITable)).GetComponent<UITable>();
            // Each list entry has a build button calling ClickBuildButton and its own building
            // sprite.
            list.ItemPrefab = EngineLoop.Prefab(() =>
            {
                var entry = new GameObject("BuildingEntry", typeof(UIBuildingListEntry)).GetComponent<UIBuildingListEntry>();
                entry.BuildButton = Button(entry.gameObject, "ButtonBuild", new EventDelegate(entry, "ClickBuildButton"));
                entry.BuildingSprite = BuildingSprite(entry.gameObject);
                return entry.gameObject;
            });

            var upgrade = View(uiRoot, "BuildUpgrade", typeof(UIBuildingUpgradeView)).GetComponent<UIBuildingUpgradeView>();
            upgrade.BuildButton = Button(upgrade.gameObject, "Button", new EventDelegate(upgrade, "StartBuild"));
            Label(upgrade.BuildButton.gameObject, "Label");
            upgrade.PremiumButton = Button(upgrade.gameObject, "ButtonInstant", new EventDelegate(upgrade, "StartBuildInstant"));
            upgrade.BuildingSprite = BuildingSprite(upgrade.gameObject);
            upgrade.ModifierPrefab = modifierPrefab;
            upgrade.RequirementPrefab = requirementPrefab;
            upgrade.DetailRowPrefab = EngineLoop.Prefab(() => new GameObject("LevelRow", typeof(UISpecialTableRow)));

            // The levels table and UIWorldAgeInfo sit on one view; the info component gets that
            // view and the table, and the hq info's ButtonWorldAge below calls its Show.
            var levels = View(uiRoot, "LevelsTable", typeof(UILevelsTable), typeof(UIWorldAgeInfo)).GetComponent<UILevelsTable>();
            levels.Header = Child(levels.gameObject, "Header", typeof(UIWidget)).GetComponent<UIWidget>();
            Child(levels.Header.gameObject, "Grid", typeof(UIGrid));
            levels.ScrollView = Child(levels.gameObject, "ScrollView", typeof(UIPanel), typeof(UIScrollView)).GetComponent<UIScrollView>();
            levels.Body = Child(levels.ScrollView.gameObject, "Body", typeof(UITableAdvanced)).GetComponent<UITableAdvanced>();
            levels.Body.RowColor1 = Color.white;
            levels.Body.RowColor2 = Color.gray;
            levels.HeaderCellPrefab = EngineLoop.Prefab(() => new GameObject("HeaderCell", typeof(UILabel)));
            levels.TableCellPrefab = EngineLoop.Prefab(() => new GameObject("Cell", typeof(UILabel)));
            // A table row is a sprite with a Level label and a Cells grid.
            levels.TableRowPrefab = EngineLoop.Prefab(() =>
            {
                var row = new GameObject("Row", typeof(UISprite));
                Child(row, "Level", typeof(UILabel));
                Child(row, "Cells", typeof(UIGrid));
                return row;
            });
            levels.GetComponent<UIWorldAgeInfo>().View = levels.GetComponent<UIView>();
            levels.GetComponent<UIWorldAgeInfo>().Table = levels;

            var info = View(uiRoot, "BuildingInfo", typeof(UIBuildingDetailView)).GetComponent<UIBuildingDetailView>();
            Button(info.gameObject, "Button", new EventDelegate(info, "OnBuildingUpgradeClicked"));
            // InfoContent holds per-type content named after the building type; only hq and
            // resource_type1 get extra parts here.
            info.InfoContent = Child(info.gameObject, "InfoContent").transform;
            var hqInfo = Child(info.InfoContent.gameObject, "hq");
            Button(hqInfo, "ButtonWorldAge", new EventDelegate(levels.GetComponent<UIWorldAgeInfo>(), "Show"));
            BuildStatistics(hqInfo);
            var population = Child(info.InfoContent.gameObject, "resource_type1", typeof(UIResourceInfoType1)).GetComponent<UIResourceInfoType1>();
            // The label and UIColoredResourceLabel share one object, and the colored label's Label
            // is pointed at that sibling UILabel.
            population.LabelPerHour = Child(population.gameObject, "LabelPerHour", typeof(UILabel), typeof(UIColoredResourceLabel)).GetComponent<UIColoredResourceLabel>();
            population.LabelPerHour.Label = population.LabelPerHour.GetComponent<UILabel>();

            var demolish = View(uiRoot, "DemolishView", typeof(UIDemolishDialog)).GetComponent<UIDemolishDialog>();
            // Only the task button is stored on the dialog; the item and gold instant buttons just
            // get handlers.
            demolish.DestroyButton = Button(demolish.gameObject, "ButtonDestroy", new EventDelegate(demolish, "OnClickTask"));
            Button(demolish.gameObject, "ButtonInstantItem", new EventDelegate(demolish, "OnClickInstantItem"));
            Button(demolish.gameObject, "ButtonInstantGold", new EventDelegate(demolish, "OnClickInstantGold"));

            // research is [chooser, overview, upgrade]; ViewLinks and BuildRecruitment rely on
            // these indices.
            var research = BuildResearch(uiRoot, modifierPrefab, requirementPrefab);
            // The overview lists non-trap units and gets a buy-soldiers button; DefensiveUnitsView
            // lists only traps and is not kept.
            var units = UnitsView(uiRoot, "UnitsOverview", false);
            Button(units, "ButtonBuySoldiers", new EventDelegate(units.AddComponent<UIBuySoldiers>(), "Buy"));
            UnitsView(uiRoot, "DefensiveUnitsView", true);
            var recruit = BuildRecruitment(uiRoot, research);
            BuildHospital(uiRoot);

            // The lambda holds the components built above and assigns them to UIViewManager's
            // fields only when ViewLinks runs Link, instead of touching the manager here.
            new GameObject("BaseViewLinks").AddComponent<ViewLinks>().Link = views =>
            {
                views.BuildingListView = list.GetComponent<UIView>();
                views.BuildingUpgradeView = upgrade.GetComponent<UIView>();
                views.BuildingInfoView = info.GetComponent<UIView>();
                views.ResearchDetailView = research[0];
                views.ResearchOverview = research[1];
                views.ResearchUpgradeView = research[2];
                views.RecruitmentListView = units.GetComponent<UIView>();
                views.RecruitmentTaskView = recruit;
            };
        }

        /// <summary>
        /// All buildings get Info and Upgrade, four types add one specific option each, and every
        /// type but hq can be destroyed: research_lab gives Info, Upgrade, Research, Destroy, while
        /// hq gives only Info and Upgrade. The clickable's renderer uses a sprite named after the
        /// type.
        /// </summary>
        static GameObject BuildingPrefab(string type)
        {
            return EngineLoop.Prefab(() =>
            {
                var go = new GameObject(type, typeof(BaseViewBuildingLabel), typeof(ClickableBaseBuilding));
                go.GetComponent<ClickableBaseBuilding>().Renderer = Renderer(go, type);
                go.GetComponent<BaseViewBuildingLabel>().LabelPrefab = EngineLoop.Prefab(() => new GameObject("BuildingLabel", typeof(UIFollowTarget), typeof(UIBaseBuildingLabel)));
                var options = new List<ActionOption> { ActionOption.Info, ActionOption.Upgrade };
                if (type == "unit_factory") options.Add(ActionOption.Recruit);
                if (type == "research_lab") options.Add(ActionOption.Research);
                if (type == "unit_recovery") options.Add(ActionOption.Hospital);
                if (type == "trap_factory") options.Add(ActionOption.DefenseUnits);
                if (type != "hq") options.Add(ActionOption.Destroy);
                go.GetComponent<ClickableBaseBuilding>().OptionList = options;
                return go;
            });
        }

        /// <summary>
        /// The building renderer and a SpriteRenderer go on the same object; Levels holds a single
        /// sprite made from a 1×1 texture named after sprite, pivoted at its centre.
        /// </summary>
        static BaseBuildingRenderer Renderer(GameObject go, string sprite)
        {
            var renderer = go.AddComponent<BaseBuildingRenderer>();
            renderer.Renderer = go.AddComponent<SpriteRenderer>();
            renderer.Levels = new[] { Sprite.Create(new Texture2D(1, 1) { name = sprite }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)) };
            return renderer;
        }

        // The headquarters' statistics: one fold-out per content type in a table of a panel.
        static void BuildStatistics(GameObject hqInfo)
        {
            var table = Child(Child(hqInfo, "Statistics", typeof(UIPanel)), "Table", typeof(UITable));
            var rowPrefab = EngineLoop.Prefab(() =>
            {
                var row = new GameObject("Row", typeof(UISprite));
                Child(row, "Key", typeof(UILabel));
                Child(row, "Value", typeof(UILabel));
                return row;
            });
            // One fold-out per value of ExpandableContentType, named after it; the title key uses
            // the lowercased name, so a value Foo would give ui.hq_statistics_foo and a button
            // ToggleFoo calling Toggle.
            foreach (ExpandableContentType type in Enum.GetValues(typeof(ExpandableContentType)))
            {
                var content = Child(table, type.ToString(), typeof(UIWidget), typeof(UITweenGroup), typeof(UIExpandableContent)).GetComponent<UIExpandableContent>();
                content.ContentType = type;
                content.ToggleTween = content.GetComponent<UITweenGroup>();
                content.RewardEntryHeight = 30;
                content.Title = Label(content.gameObject, "Title", "ui.hq_statistics_" + type.ToString().ToLower());
                // Every fold-out shares one row prefab, a sprite with Key and Value labels.
                content.EntryPrefab = rowPrefab;
                content.EntryTable = Child(content.gameObject, "Rows", typeof(UITable)).GetComponent<UITable>();
                content.EntryTable.gameObject.SetActive(false);
                Button(content.gameObject, "Toggle" + type, new EventDelegate(content, "Toggle"));
            }
        }

        /// <summary>
        /// The prefab's button calls method on the UIActionButtons on the same object, e.g. the
        /// Destroy entry's prefab calls ClickBuildingDestroy.
        /// </summary>
        static ActionOptionButtons Option(ActionOption option, string name, string method)
        {
            var prefab = EngineLoop.Prefab(() =>
            {
                var go = new GameObject(name, typeof(UISprite), typeof(TweenScale), typeof(UIActionButtons));
                go.AddComponent<UIButton>().onClick.Add(new EventDelegate(go.GetComponent<UIActionButtons>(), method));
                return go;
            });
            return new ActionOptionButtons { Option = option, Prefab = prefab };
        }

        static void BuildResourceBar(GameObject uiRoot, GameObject hud)
        {
            var details = View(uiRoot, "ResourceDetails").gameObject;
            var bar = Child(hud, "ResourceBar");
            Button(bar, "ButtonResources", new EventDelegate(details.GetComponent<UIView>(), "Toggle"));
            // Bar cells exist for all six types, but only the five resource types get a row in
            // ResourceDetails; CREDITS stops after its bar cell.
            foreach (var type in new[] { ResourceType.TYPE_1, ResourceType.TYPE_2, ResourceType.TYPE_3, ResourceType.TYPE_4, ResourceType.TYPE_5, ResourceType.CREDITS })
            {
                Child(bar, type.ToString(), typeof(UILabel), typeof(UIResourceProperty)).GetComponent<UIResourceProperty>().Resource = type;
                if (type == ResourceType.CREDITS) continue;
                var row = Child(details, type.ToString());
                Child(row, "Capacity", typeof(UIResourceCapacityBar)).GetComponent<UIResourceCapacityBar>().WatchedResource = type;
                Child(row, "Protected", typeof(UIProtectedResourceBar)).GetComponent<UIProtectedResourceBar>().WatchedResource = type;
                var rate = Child(row, "Rate", typeof(UILabel), typeof(UIResourceRateDisplay)).GetComponent<UIResourceRateDisplay>();
                rate.InfoType = type;
                rate.Label = rate.GetComponent<UILabel>();
                // Rate and upkeep use the same display component; only the upkeep one sets Mode.
                var upkeep = Child(row, "Upkeep", typeof(UILabel), typeof(UIResourceRateDisplay)).GetComponent<UIResourceRateDisplay>();
                upkeep.InfoType = type;
                upkeep.Mode = RateDisplayMode.Upkeep;
                upkeep.Label = upkeep.GetComponent<UILabel>();
                var capacity = Child(row, "CapacityBuildings", typeof(UILabel), typeof(UIModifierValue)).GetComponent<UIModifierValue>();
                // The modifier name comes from the enum name: TYPE_3 gives "3" through
                // Substring(5), hence type3Capacity. Enum.Parse throws when no such ModifierType
                // exists, as does the ItemTypes parse below for a name like TYPE_3.
                capacity.GetModifier = (ModifierType)Enum.Parse(typeof(ModifierType), "type" + type.ToString().Substring(5) + "Capacity");
                capacity.Category = WatchModifierCategory.Buildings;
                capacity.Label = capacity.GetComponent<UILabel>();
                var getMore = row.AddComponent<UIGetResourceItemButton>();
                getMore.Resource = (ItemTypes)Enum.Parse(typeof(ItemTypes), type.ToString());
                // The button name includes the type, e.g. ButtonGetTYPE_2, and calls
                // JumpToInventory on the row's UIGetResourceItemButton.
                Button(row, "ButtonGet" + type, new EventDelegate(getMore, "JumpToInventory"));
            }
        }

        static void BuildTaskList(GameObject hud)
        {
            var tasks = Child(hud, "TaskList", typeof(UIWidget), typeof(UITaskList)).GetComponent<UITaskList>();
            tasks.TaskTable = Child(tasks.gameObject, "Tasks", typeof(UITable)).GetComponent<UITable>();
            tasks.MoreButton = Button(tasks.gameObject, "ButtonMore", new EventDelegate(tasks, "Toggle")).gameObject;
            // The task prefab comes from the same TaskWidget helper that recruitment and hospital
            // use on their own objects.
            tasks.TaskPrefab = EngineLoop.Prefab(() => TaskWidget(new GameObject("Task")));
        }

        /// <summary>
        /// Returns go rather than the widget so callers can fetch or add further components, as
        /// recruitment does with UIUndockedTaskWidget.
        /// </summary>
        static GameObject TaskWidget(GameObject go)
        {
            var widget = go.AddComponent<UITaskWidget>();
            widget.HelpButton = Button(go, "ButtonHelp", new EventDelegate(widget, "StartHelpRequest")).gameObject;
            widget.SpeedupButton = Button(go, "ButtonSpeedup", new EventDelegate(widget, "StartSpeedupRequest")).gameObject;
            widget.InstantButton = Button(go, "ButtonInstant", new EventDelegate(widget, "StartInstantSpeedup")).gameObject;
            return go;
        }

        static UIView[] BuildResearch(GameObject uiRoot, GameObject modifierPrefab, GameObject requirementPrefab)
        {
            var details = View(uiRoot, "Details", typeof(UIResearchDetailModal)).GetComponent<UIResearchDetailModal>();
            details.ButtonUpgrade = Button(details.gameObject, "ButtonUpgrade", new EventDelegate(details, "StartUpgrade"));
            details.ButtonUpgradeText = Label(details.ButtonUpgrade.gameObject, "Label");
            // Detail rows pair a Level label with a Text label.
            details.DetailsTableRowPrefab = EngineLoop.Prefab(() =>
            {
                var row = new GameObject("Row", typeof(UISprite));
                Child(row, "Level", typeof(UILabel));
                Child(row, "Text", typeof(UILabel));
                return row;
            });

            var overview = View(uiRoot, "Research", typeof(UIResearchView)).GetComponent<UIResearchView>();
            overview.DetailModal = details.GetComponent<UIView>();
            var tabs = Child(overview.gameObject, "Tabs", typeof(UITabManager)).GetComponent<UITabManager>();
            // One entry prefab is shared by all three trees; its details button calls ShowDetails
            // on the entry.
            var entry = EngineLoop.Prefab(() =>
            {
                var go = new GameObject("ResearchEntry", typeof(UIWidget), typeof(UIArrowConnection), typeof(UIResearchEntry));
                Button(go, "ButtonDetails", new EventDelegate(go.GetComponent<UIResearchEntry>(), "ShowDetails"));
                return go;
            });
            // The category order fixes the tab index: content and button i are Economy, Offensive
            // and Defensive for i = 0, 1, 2, and the field assignments and the chooser below
            // follow the same order.
            var categories = new[] { "Economy", "Offensive", "Defensive" };
            var buttons = new UITabButton[categories.Length];
            var contents = new UIScrollView[categories.Length];
            for (int i = 0; i < categories.Length; i++)
            {
                contents[i] = Child(tabs.gameObject, categories[i], typeof(UIScrollView)).GetComponent<UIScrollView>();
                var tree = Child(contents[i].gameObject, "Tree", typeof(UISkillTree)).GetComponent<UISkillTree>();
                // Trees load from Resources/ResearchTrees/<category>; Resources.Load returns null
                // when that asset is missing.
                tree.TreeStructure = Resources.Load<TreeStructureDefinition>("ResearchTrees/" + categories[i]);
                tree.RootElement = Child(tree.gameObject, "Entries");
                tree.EntryPrefab = entry;
                tree.EntryHeight = 160f;
                tree.EntryWidth = 200f;
                buttons[i] = Child(overview.gameObject, "Tab" + categories[i], typeof(UISprite), typeof(UITabButton), typeof(UIButton)).GetComponent<UITabButton>();
                buttons[i].Manager = tabs;
                buttons[i].TabContentIndex = i;
                buttons[i].GetComponent<UIButton>().onClick.Add(new EventDelegate(buttons[i], "SelectTabIndex"));
            }
            // Contents and buttons are assigned as whole arrays after the loop, matching index for
            // index.
            tabs.TabContentObject = contents.Select(c => c.gameObject).ToArray();
            tabs.TabButtons = buttons;
            overview.ScrollViewEconomic = contents[0];
            overview.ScrollViewOffensive = contents[1];
            overview.ScrollViewDefensive = contents[2];
            overview.TabButtonEconomic = buttons[0];
            overview.TabButtonOffensive = buttons[1];
            overview.TabButtonDefensive = buttons[2];

            var chooser = View(uiRoot, "ResearchDetails").gameObject;
            // Zip pairs chooser names with tab buttons by position: ECONOMY jumps to the Economy
            // tab, ATTACK to Offensive, DEFENSE to Defensive.
            foreach (var pair in new[] { "ECONOMY", "ATTACK", "DEFENSE" }.Zip(buttons, (name, tab) => new { name, tab }))
            {
                var jump = Child(chooser, pair.name, typeof(UIJumpToView)).GetComponent<UIJumpToView>();
                jump.TargetView = overview.GetComponent<UIView>();
                jump.PreselectTab = pair.tab;
                Button(jump.gameObject, "Button" + pair.name, new EventDelegate(jump, "JumpTo"));
            }

            var upgrade = View(uiRoot, "ResearchUpgrade", typeof(UIResearchUpgradeView)).GetComponent<UIResearchUpgradeView>();
            upgrade.BuildButton = Button(upgrade.gameObject, "Button", new EventDelegate(upgrade, "StartResearch"));
            Label(upgrade.BuildButton.gameObject, "Label");
            upgrade.PremiumButton = Button(upgrade.gameObject, "ButtonInstant", new EventDelegate(upgrade, "StartResearchInstant"));
            upgrade.ModifierPrefab = modifierPrefab;
            upgrade.RequirementPrefab = requirementPrefab;
            return new[] { chooser.GetComponent<UIView>(), overview.GetComponent<UIView>(), upgrade.GetComponent<UIView>() };
        }

        static GameObject UnitsView(GameObject uiRoot, string name, bool traps)
        {
            var view = View(uiRoot, name).gameObject;
            // Every UnitDefinition under Resources/Meta/Units whose Trap equals traps gets an
            // entry named after its Key, with a button "Button" plus that Key calling
            // OnUnitSelected.
            foreach (var unit in Resources.LoadAll<UnitDefinition>("Meta/Units").Where(u => u.Trap == traps))
            {
                var entry = Child(view, unit.Key, typeof(UIUnitGridEntry)).GetComponent<UIUnitGridEntry>();
                entry.DisplayUnitDefinition = unit;
                Button(entry.gameObject, "Button" + unit.Key, new EventDelegate(entry, "OnUnitSelected"));
            }
            return view;
        }

        static UIView BuildRecruitment(GameObject uiRoot, UIView[] research)
        {
            var recruit = View(uiRoot, "UnitsRecruitment", typeof(UIRecruitSoldiers)).GetComponent<UIRecruitSoldiers>();
            recruit.UnlockedObject = Child(recruit.gameObject, "UnlockedObject");
            // Costs gives the widgets in TYPE_1 to TYPE_4 order, matching RequirementType1 to
            // RequirementType4.
            var costs = Costs(recruit.UnlockedObject);
            recruit.RequirementType1 = costs[0];
            recruit.RequirementType2 = costs[1];
            recruit.RequirementType3 = costs[2];
            recruit.RequirementType4 = costs[3];
            recruit.RecruitButton = Button(recruit.UnlockedObject, "ButtonRecruit", new EventDelegate(recruit, "BuySelected"));
            recruit.InstantRecruitButton = Button(recruit.UnlockedObject, "ButtonInstant", new EventDelegate(recruit, "BuySelectedInstant"));
            recruit.TimeLabel = Label(recruit.RecruitButton.gameObject, "TimeLabel");
            recruit.InstantRecruitPriceLabel = Label(recruit.InstantRecruitButton.gameObject, "InstantRecruitPriceLabel");
            recruit.DismissButton = Button(recruit.gameObject, "ButtonDismiss", new EventDelegate(recruit, "DismissSelected"));
            // The recruit slider also carries UIPassRecruitCountValue, which points back at the
            // recruitment view.
            recruit.RecruitSlider = Child(recruit.UnlockedObject, "RecruitSlider", typeof(UILabeledSlider), typeof(UIPassRecruitCountValue)).GetComponent<UILabeledSlider>();
            recruit.RecruitSlider.GetComponent<UIPassRecruitCountValue>().RecruitView = recruit;
            var dismissPower = Child(recruit.gameObject, "DismissPower", typeof(UILabel), typeof(UIDismissPowerLabel)).GetComponent<UIDismissPowerLabel>();
            dismissPower.RecruitView = recruit;
            // One slider object serves both as the view's DismissSlider and as the dismiss power
            // label's slider.
            dismissPower.DismissSlider = recruit.DismissSlider = Slider(Child(recruit.gameObject, "DismissSlider"), "ButtonAmountDismiss");
            // The object is built by TaskWidget and then given UIUndockedTaskWidget, which is what
            // the view keeps.
            recruit.TaskWidget = TaskWidget(Child(recruit.gameObject, "TaskWidget")).AddComponent<UIUndockedTaskWidget>();
            recruit.LockedObject = Child(recruit.gameObject, "LockedObject");
            recruit.UnitLockedText = Child(recruit.LockedObject, "UnitLockedText", typeof(UILabel)).GetComponent<UILabel>();
            // Index 1 of BuildResearch's result is the research overview.
            recruit.ResearchView = research[1];
            var bonuses = Child(recruit.gameObject, "Bonuses", typeof(UITroopBonuses)).GetComponent<UITroopBonuses>();
            bonuses.EntryPrefab = EngineLoop.Prefab(() =>
            {
                var row = new GameObject("Bonus");
                Child(row, "Name", typeof(UILabel));
                Child(row, "Value", typeof(UILabel));
                return row;
            });
            recruit.BonusTable = bonuses;
            return recruit.GetComponent<UIView>();
        }

        static void BuildHospital(GameObject uiRoot)
        {
            var hospital = View(uiRoot, "HospitalView", typeof(UIHospitalView)).GetComponent<UIHospitalView>();
            var costs = Costs(hospital.gameObject);
            hospital.RequirementType1 = costs[0];
            hospital.RequirementType2 = costs[1];
            hospital.RequirementType3 = costs[2];
            hospital.RequirementType4 = costs[3];
            hospital.HealButton = Button(hospital.gameObject, "ButtonHeal", new EventDelegate(hospital, "HealSelected"));
            hospital.InstantHealButton = Button(hospital.gameObject, "ButtonInstant", new EventDelegate(hospital, "HealSelectedInstant"));
            Button(hospital.gameObject, "ButtonSelectAll", new EventDelegate(hospital, "SelectAll"));
            // The hospital keeps the UITaskWidget itself, unlike recruitment.
            hospital.TaskWidget = TaskWidget(Child(hospital.gameObject, "TaskWidget")).GetComponent<UITaskWidget>();
            // Each injured-unit entry is a labeled slider whose UIPassSoldierCountValue points at
            // the slider on the same object.
            hospital.PrefabUnityEntry = EngineLoop.Prefab(() =>
            {
                var go = new GameObject("InjuredUnit", typeof(UILabeledSlider), typeof(UIPassSoldierCountValue));
                go.GetComponent<UIPassSoldierCountValue>().Slider = go.GetComponent<UILabeledSlider>();
                return go;
            });
        }

        /// <summary>
        /// Four cost widgets, CostTYPE_1 to CostTYPE_4, each with a RESOURCE requirement keyed by
        /// its type name; the array keeps that order.
        /// </summary>
        static UIRequirementWidget[] Costs(GameObject parent)
        {
            return new[] { "TYPE_1", "TYPE_2", "TYPE_3", "TYPE_4" }.Select(key =>
            {
                var cost = Child(parent, "Cost" + key, typeof(UIRequirementWidget)).GetComponent<UIRequirementWidget>();
                cost.Requirement = new BuildRequirements { Type = BuildRequirementType.RESOURCE, Key = key };
                return cost;
            }).ToArray();
        }

        static UIBuildingSprite BuildingSprite(GameObject parent)
        {
            var sprite = Child(parent, "BuildingSprite", typeof(UI2DSprite), typeof(UIBuildingSprite)).GetComponent<UIBuildingSprite>();
            // BuildingTypes.Length + 3 slots, 20 for 17 types, all null at this point.
            sprite.BuildingSprites = new Sprite[BuildingTypes.Length + 3];
            return sprite;
        }

        /// <summary>
        /// Extends the two-argument Child: adds each listed type to its result in order and returns
        /// the object, so callers can GetComponent any of them.
        /// </summary>
        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = Child(parent, name);
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        /// <summary>
        /// Same for views; returns the view's GameObject rather than its UIView.
        /// </summary>
        static GameObject View(GameObject uiRoot, string name, params Type[] components)
        {
            var go = View(uiRoot, name).gameObject;
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        // The scene's references into UIViewManager, which Scenes.BuildGameMain adds after the parts:
        // set before it wakes.
        sealed class ViewLinks : MonoBehaviour
        {
            public Action<UIViewManager> Link;

            /// <summary>
            /// Passes the first active UIViewManager found to Link; FindObjectOfType returns null
            /// when none exists, and the assignments in Link then throw.
            /// </summary>
            void Awake()
            {
                Link(FindObjectOfType<UIViewManager>());
            }
        }
    }
}
