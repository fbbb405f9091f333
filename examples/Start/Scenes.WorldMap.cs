/*
 * Builds the world-map part of the GameMain scene in code. It takes the world root, world HUD and
 * world camera from the scene's UISwitchMapView, attaches the map components and prefabs to the
 * root, and then adds the HUD widgets and the world's views under the UI root. Widgets are wired
 * by giving EventDelegate a target and a method name as text, so a renamed method is not caught
 * when this builds. Prefabs come from factory lambdas handed to EngineLoop.Prefab, mostly through
 * the helpers at the bottom. Several steps read objects made earlier in the method, so their order
 * matters: the jump inputs use the map size, the outgoing-marches button shows the march view, and
 * the lodging info reuses two entry prefabs.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    // The world map: the map ("WorldMap", the world root) with its tile, building and troop
    // prefabs and the overlay's world border label; the world HUD ("UI Root/WorldView": action
    // buttons, info box, jump box, march and bookmark buttons, the name label pools); the
    // incoming-attack warning on the bottom menu, which both views share; the world's views and
    // the numpad under UI Root, each named after the field that shows it.
    public static partial class Scenes
    {
        static partial void BuildWorldMap(GameObject uiRoot)
        {
            // FindObjectOfType gives null when no UISwitchMapView exists, and the next line would
            // then throw. BuildGameMain runs this builder after BuildCore, BuildBase, BuildHero
            // and BuildEconomy, so the switcher has to be in the scene by the time those have run.
            var switcher = Object.FindObjectOfType<UISwitchMapView>();
            var map = switcher.WorldRootObject;
            var hud = switcher.WorldUiRootObject;

            // Each troop prefab is one object that holds both the MapTroop and the TroopLabel it
            // points to.
            map.AddComponent<WorldMapTroops>().TroopPrefab = EngineLoop.Prefab(() =>
            {
                var troop = new GameObject("Troop").AddComponent<MapTroop>();
                troop.Label = troop.gameObject.AddComponent<TroopLabel>();
                return troop.gameObject;
            });
            var world = map.AddComponent<WorldMap>();
            // The map size is one less than GameApi's width and height. These same two values
            // later become the MaxValue of the jump box's X and Y inputs, so changing them here
            // also changes what can be typed there.
            world.SizeX = GameApi.MAP_WIDTH - 1;
            world.SizeY = GameApi.MAP_HEIGHT - 1;
            world.BorderMargin = 2;
            world.TileSizeX = 2;
            world.TileSizeY = 1;
            world.CellSizeX = 32;
            world.CellSizeY = 32;
            world.ViewSizeX = 12;
            world.ViewSizeY = 8;
            world.ViewOffset = 1;
            world.WorldMapCamera = switcher.WorldCamera.GetComponent<Camera>();
            // The camera starts at orthographic size 4, inside the zoom range of 3 to 6 that the
            // movement controller is given just below.
            world.WorldMapCamera.orthographicSize = 4;
            var mover = switcher.WorldCamera.GetComponent<CameraMovementController>();
            mover.OrthoSizeMin = 3;
            mover.OrthoSizeMax = 6;
            world.GroundPrefab = EngineLoop.Prefab(() =>
            {
                // The tile prefab carries an Animation from the type list, a ClickableTile and its
                // SpriteRenderer. Its sprites are bare Sprite objects that hold only a name, one
                // for normal ground and one for blocked endgame ground.
                var tile = new GameObject("Tile", typeof(Animation)).AddComponent<ClickableTile>();
                tile.Renderer = tile.gameObject.AddComponent<SpriteRenderer>();
                tile.RandomSprites = new[] { new Sprite { name = "ground" } };
                tile.EndgameGroundSprites = new[] { new Sprite { name = "ground_blocked" } };
                // All four building prefabs come from WorldBuilding. Only the city also gets a
                // BuildingLabel, and only the endgame goal also gets an EndgameGoalBuilding.
                tile.BuildingPrefab = WorldBuilding("City");
                tile.BuildingPrefab.gameObject.AddComponent<BuildingLabel>();
                tile.ResourceFieldPrefab = WorldBuilding("ResourceField");
                tile.JunkyardPrefab = WorldBuilding("Junkyard");
                tile.EndgamePrefab = WorldBuilding("EndgameGoal");
                tile.EndgamePrefab.gameObject.AddComponent<EndgameGoalBuilding>();
                return tile.gameObject;
            }).transform;
            // FindObjectOfType gives null if no UIOverlay is in the scene, and the assignment
            // would then throw.
            Object.FindObjectOfType<UIOverlay>().WorldBorderLabelPrefab = EngineLoop.Prefab(() =>
            {
                var border = new GameObject("WorldBorder").AddComponent<UIWorldBorderLabel>();
                border.Label = Label(border.gameObject, "WorldName");
                return border.gameObject;
            });
            map.AddComponent<TrailManager>();
            map.AddComponent<UIWorldMapHandler>();
            map.AddComponent<PoolBossInitialize>();
            // The label pool only gets a tag here, with no component, unlike the building label
            // pool below it.
            Child(hud, "LabelPool").tag = "UILabelPool";
            Child(hud, "BuildingLabelPool").AddComponent<UIBuildingLabelPool>().Prefab = EngineLoop.Prefab(() =>
            {
                // Building name labels follow a target through the UIFollowTarget from the type
                // list, and they have a "Name" label child that carries a TweenColor.
                var label = new GameObject("NameLabel", typeof(UIFollowTarget)).AddComponent<UIBuildingLabel>();
                label.Label = Label(label.gameObject, "Name");
                label.Label.gameObject.AddComponent<TweenColor>();
                return label.gameObject;
            });

            var options = Child(hud, "ActionOptions").AddComponent<UIActionOptions>();
            options.gameObject.AddComponent<UIFollowTarget>();
            options.Grid = Child(options.gameObject, "Grid").AddComponent<UIGrid>();
            options.Tween = options.gameObject.AddComponent<UITweenGroup>();
            // OptionMapping pairs each ActionOption with a prefab whose click calls the given
            // method on that prefab's UIActionButtons. For example, Scout calls StartSpying and
            // Camp calls ClickHarvest, so the method cannot be read off the option's name.
            options.OptionMapping = new[]
            {
                Option(ActionOption.PlayerInfo, "ClickPlayerInfo"),
                Option(ActionOption.Attack, "ClickAttack"),
                Option(ActionOption.Scout, "StartSpying"),
                Option(ActionOption.Camp, "ClickHarvest"),
                Option(ActionOption.TeleportTo, "ClickTeleportTo"),
                Option(ActionOption.RecallMarch, "ClickRecall"),
                Option(ActionOption.SpeedUpMarch, "ClickMarchBoost"),
                Option(ActionOption.SendResources, "ClickSendReinforcements"),
                Option(ActionOption.SendResourcesDirect, "ClickSendReinforcementsDirect"),
                Option(ActionOption.Bookmark, "AddBookmark"),
                Option(ActionOption.Info, "ClickInfoPve")
            };
            var box = Child(hud, "WorldInfoBox").AddComponent<UIWorldInfoBox>();
            box.Instance = box;
            box.ColorGrey = Color.gray;
            box.ColorEnemy = Color.red;
            box.ColorAlliance = Color.cyan;
            box.ColorSelf = Color.green;
            box.ColorPve = Color.yellow;
            // ColorEndgame is full red plus full blue, a magenta; the other five colours are
            // Unity's named colours.
            box.ColorEndgame = new Color(1f, 0f, 1f);
            box.gameObject.AddComponent<UISprite>();
            // The box fades through a tween group that holds the single tween Fade makes on the
            // box's own object.
            box.gameObject.AddComponent<UITweenGroup>().Tweens = new UITweener[] { Fade(box.gameObject) };

            var jump = Child(hud, "JumpToBox").AddComponent<UIJumpToBox>();
            // Each coordinate input is a UINumpadInput child of the jump box. The two buttons
            // below call JumpToCoordinates and JumpToHome on the box.
            jump.InputX = Child(jump.gameObject, "InputX").AddComponent<UINumpadInput>();
            jump.InputX.MaxValue = world.SizeX;
            jump.InputY = Child(jump.gameObject, "InputY").AddComponent<UINumpadInput>();
            jump.InputY.MaxValue = world.SizeY;
            Button(jump.gameObject, "ButtonJump", new EventDelegate(jump, "JumpToCoordinates"));
            Button(jump.gameObject, "ButtonHome", new EventDelegate(jump, "JumpToHome"));
            var numpad = View(uiRoot, "Numpad").gameObject.AddComponent<UINumpad>();
            // The digit buttons Numpad0 to Numpad9 all call AddNumber. The loop writes the digit
            // as text into the first parameter of the first click delegate, so Numpad7 calls
            // AddNumber with "7". This needs the delegate Button made to sit at onClick[0], and
            // AddNumber to take a parameter so that parameters[0] exists.
            for (int digit = 0; digit <= 9; digit++)
            {
                Button(numpad.gameObject, "Numpad" + digit, new EventDelegate(numpad, "AddNumber")).onClick[0].parameters[0].value = digit.ToString();
            }
            Button(numpad.gameObject, "NumpadDelete", new EventDelegate(numpad, "RemoveLastNumber"));
            // Of the numpad buttons, only the OK button is kept, as OkayButton.
            numpad.OkayButton = Button(numpad.gameObject, "NumpadOk", new EventDelegate(numpad, "Submit"));

            // The march overview view is made here, before the outgoing-marches button that shows
            // it. Its entry prefab is reused later as the lodging info's sent-troops prefab.
            var marches = View(uiRoot, "OwnMarchOverview");
            marches.gameObject.AddComponent<UIOwnMarchOverview>().EntryPrefab = Entry<UIOwnMarchEntry>("MarchEntry", "ShowOnMap", "ShowDetails", "ShowSpeedup", "DoRetreat");
            var outgoing = Child(hud, "OutgoingMarches").AddComponent<UIOutgoingMarchesButton>();
            // The count label gets a TweenScale, and CountLabel is then read from that tween's
            // object, so both fields point at the one label that Label made.
            outgoing.TweenCount = Label(outgoing.gameObject, "Count").gameObject.AddComponent<TweenScale>();
            outgoing.CountLabel = outgoing.TweenCount.GetComponent<UILabel>();
            Button(outgoing.gameObject, "ButtonMarches", new EventDelegate(marches, "Show"));
            // Transform.Find gives null if the UI root has no BottomMenu child, and reading
            // gameObject from that null would throw.
            var warning = Child(uiRoot.transform.Find("BottomMenu").gameObject, "IncomingAttackWarning").AddComponent<UIOnIncomingAttack>();
            // The warning sprite starts fully transparent. Its fade tween is set to ping-pong, so
            // once played it fades back and forth rather than stopping after one pass.
            warning.gameObject.AddComponent<UISprite>().alpha = 0f;
            warning.PlayTween = Fade(warning.gameObject);
            warning.PlayTween.style = UITweener.Style.PingPong;
            // The incoming button needs a UIActionButtons as the target of ShowAgency, so one is
            // added to the warning object itself.
            Button(warning.gameObject, "ButtonIncoming", new EventDelegate(warning.gameObject.AddComponent<UIActionButtons>(), "ShowAgency"));
            // The bookmark view switches between bookmarks and junkyards with its two mode
            // buttons. The list button sits on the HUD and shows the view through the UIView on
            // the view's object.
            var bookmarks = View(uiRoot, "BookmarkView").gameObject.AddComponent<UIBookmarkView>();
            bookmarks.BookmarkTable = Child(bookmarks.gameObject, "BookmarkTable").AddComponent<UITable>();
            bookmarks.BookmarkPrefab = Entry<UIBookmarkEntry>("BookmarkEntry", "ClickGoto", "ClickShare", "ClickRemove");
            Button(bookmarks.gameObject, "ButtonBookmarks", new EventDelegate(bookmarks, "SetModeBookmarks"));
            Button(bookmarks.gameObject, "ButtonJunkyards", new EventDelegate(bookmarks, "SetModeJunkyards"));
            Button(hud, "ButtonBookmarkList", new EventDelegate(bookmarks.GetComponent<UIView>(), "Show"));
            // Deletion is confirmed in a separate view, whose confirm button calls ConfirmDelete
            // back on the bookmark view.
            bookmarks.ConfirmDeleteView = View(uiRoot, "ConfirmDeleteView");
            Button(bookmarks.ConfirmDeleteView.gameObject, "ButtonConfirmDelete", new EventDelegate(bookmarks, "ConfirmDelete"));
            // A new bookmark's text comes from a UIInput child. The view can either save the
            // bookmark or share the position.
            var create = View(uiRoot, "AddBookmarkView").gameObject.AddComponent<UICreateBookmark>();
            create.InputString = Child(create.gameObject, "InputString").AddComponent<UIInput>();
            Button(create.gameObject, "ButtonSave", new EventDelegate(create, "SaveBookmark"));
            Button(create.gameObject, "ButtonShare", new EventDelegate(create, "SharePosition"));

            var junkyard = View(uiRoot, "JunkyardInfoView").gameObject.AddComponent<UIJunkyardInfo>();
            // The close button is given two delegates: ClickCloseButton on the info component
            // first, then Hide on the view.
            Button(junkyard.gameObject, "ButtonClose", new EventDelegate(junkyard, "ClickCloseButton"), new EventDelegate(junkyard.GetComponent<UIView>(), "Hide"));

            var prepare = View(uiRoot, "PrepareMarchView").gameObject.AddComponent<UIPrepareMarchView>();
            // Three vehicles, Vehicle1 to Vehicle3, get the slot index 53 + i: i = 0 gives
            // Vehicle1 index 53, and i = 2 gives Vehicle3 index 55. Each has five slot sprites,
            // Slot1 to Slot5. Its Collider is the BoxCollider on the component Button returns,
            // which is null if Button adds none.
            prepare.UIVehicles = Enumerable.Range(0, 3).Select(i =>
            {
                var vehicle = Child(prepare.gameObject, "Vehicle" + (i + 1)).AddComponent<UIVehicle>();
                vehicle.VehicleSlotIndex = 53 + i;
                vehicle.SlotSprites = Enumerable.Range(1, 5).Select(slot => Child(vehicle.gameObject, "Slot" + slot).AddComponent<UISprite>()).ToArray();
                vehicle.Collider = Button(vehicle.gameObject, null, new EventDelegate(vehicle, "SelectThisVehicle")).GetComponent<BoxCollider>();
                return vehicle;
            }).ToArray();
            var start = View(uiRoot, "StartMarchView").gameObject.AddComponent<UIStartMarch>();
            // The start view carries a slider group constraint next to four boost checkbox
            // sprites, Boost1 to Boost4.
            start.gameObject.AddComponent<FFSliderGroupConstraint>();
            start.BoostsCheckboxes = Enumerable.Range(1, 4).Select(slot => Child(start.gameObject, "Boost" + slot).AddComponent<UISprite>()).ToArray();
            // Each unit slider prefab holds a UIPassSoldierCountValue and a labeled slider whose
            // ButtonAmountUnit child opens the numpad.
            start.UnitSliderPrefab = EngineLoop.Prefab(() =>
            {
                var slider = new GameObject("UnitSlider").AddComponent<UIPassSoldierCountValue>();
                slider.Slider = Slider(slider.gameObject, "ButtonAmountUnit");
                return slider.gameObject;
            });
            // Only the send button is kept, as StartButton; the other three buttons are only wired
            // to their methods.
            start.StartButton = Button(start.gameObject, "ButtonSendMarch", new EventDelegate(start, "ButtonSendMarch"));
            Button(start.gameObject, "ButtonQueueAll", new EventDelegate(start, "ButtonQueueAll"));
            Button(start.gameObject, "ButtonHero", new EventDelegate(start, "ToggleHero"));
            Button(start.gameObject, "ButtonBack", new EventDelegate(start, "CloseAndGoBack"));
            var guest = View(uiRoot, "ModalSendGuestTroops").gameObject.AddComponent<UIModalSendGuestTroop>();
            guest.ButtonSend = Button(guest.gameObject, "ButtonSend", new EventDelegate(guest, "ConfirmButton"));

            var spy = View(uiRoot, "PrepareSpyView").gameObject.AddComponent<UISendSpyDialog>();
            Button(spy.gameObject, "ButtonSendSpy", new EventDelegate(spy, "SendSpy"));
            var send = View(uiRoot, "SendResourcesView").gameObject.AddComponent<UISendResources>();
            // Five resource sliders sit one on each child SliderType1 to SliderType5, each with a
            // numpad button named after its type; type 3, for example, gives ButtonAmountType3
            // under SliderType3.
            send.Sliders = Enumerable.Range(1, 5).Select(type => Slider(Child(send.gameObject, "SliderType" + type), "ButtonAmountType" + type)).ToArray();
            send.SubmitButton = Button(send.gameObject, "ButtonSubmit", new EventDelegate(send, "Submit"));

            // Entry with no method names gives a prefab that holds only the UIRewardUnit and no
            // buttons.
            View(uiRoot, "TroopDetailsView").gameObject.AddComponent<UITroopDetails>().UnitPrefab = Entry<UIRewardUnit>("Unit");
            var recall = View(uiRoot, "TroopRecallModalView").gameObject.AddComponent<UIRecallTroopModal>();
            Button(recall.gameObject, "ButtonRecallGold", new EventDelegate(recall, "RecallWithGold"));
            Button(recall.gameObject, "ButtonRecallItem", new EventDelegate(recall, "RecallWithItem"));

            var incoming = View(uiRoot, "IncomingMarchesView").gameObject.AddComponent<UIIncomingMarches>();
            incoming.EntryPrefab = Entry<UIIncomingMarchEntry>("IncomingEntry", "GetDetails", "ShowOnMap");
            // The entry's two buttons are found again by the names Entry gave them, which are the
            // method names. These strings must therefore match the methods passed to Entry above;
            // otherwise Find gives null and reading gameObject throws.
            var incomingEntry = incoming.EntryPrefab.GetComponent<UIIncomingMarchEntry>();
            incomingEntry.DetailButton = incomingEntry.transform.Find("GetDetails").gameObject;
            incomingEntry.ShowOnMapButton = incomingEntry.transform.Find("ShowOnMap").gameObject;
            incoming.DetailView = View(uiRoot, "IncomingTroopDetails");
            // The detail report gets its own UIRewardUnit prefab from a second Entry call,
            // separate from the one the troop details view uses.
            incoming.DetailView.gameObject.AddComponent<UITroopDetailReport>().UnitPrefab = Entry<UIRewardUnit>("Unit");

            // BuildingInfo/InfoContent must already be under the UI root, or Find gives null and
            // this line throws. The lodging tables reuse the prefab objects made above: received
            // troops use the incoming-march entry, and sent troops use the own-march entry.
            var lodging = Child(uiRoot.transform.Find("BuildingInfo/InfoContent").gameObject, "guest_troops_lodging").AddComponent<UILodgingInfo>();
            lodging.UnitTableReceived = Child(lodging.gameObject, "TroopsReceived").AddComponent<UITable>();
            lodging.UnitTableSent = Child(lodging.gameObject, "TroopsSent").AddComponent<UITable>();
            lodging.TroopsReceivedPrefab = incoming.EntryPrefab;
            lodging.TroopsSentPrefab = marches.GetComponent<UIOwnMarchOverview>().EntryPrefab;
            lodging.ProgressBar = Child(lodging.gameObject, "ProgressBar").AddComponent<UISprite>();
            lodging.ProgressBarLabel = Label(lodging.gameObject, "ProgressBarLabel");

            var teleport = View(uiRoot, "ModalTeleport").gameObject.AddComponent<UITeleportDistrictModal>();
            Button(teleport.gameObject, "ButtonTeleport", new EventDelegate(teleport, "Teleport"));
            // The transfer entry's InitiateTransfer button is made by Entry, then found by that
            // name to get its UIButton and its "Label" child.
            var worldEntry = Entry<UIWorldTransferEntry>("WorldEntry", "InitiateTransfer");
            var transfer = worldEntry.GetComponent<UIWorldTransferEntry>();
            transfer.TransferButton = worldEntry.transform.Find("InitiateTransfer").GetComponent<UIButton>();
            transfer.TransferButtonText = Label(transfer.TransferButton.gameObject, "Label", "ui.world_transfer");
            View(uiRoot, "WorldTransferView").gameObject.AddComponent<UIWorldTransferView>().WorldPrefab = worldEntry;

            var endgame = View(uiRoot, "EndgameInfoView").gameObject.AddComponent<UIEndgameOverview>();
            endgame.DetailView = View(uiRoot, "EndgameLevelDetailView");
            var goal = Child(endgame.gameObject, "GoalState").AddComponent<UIEndgameGoalWidget>();
            goal.FullStateLabel = Label(goal.gameObject, "FullStateLabel");
            goal.LevelLabel = Label(goal.gameObject, "LevelLabel");
            goal.ProgressBarParent = Child(goal.gameObject, "ProgressBar");
            goal.Progressbar = goal.ProgressBarParent.AddComponent<UISprite>();
            goal.ProgressLabel = Label(goal.ProgressBarParent, "ProgressLabel");
            goal.ProgressTimeLabel = Label(goal.ProgressBarParent, "ProgressTimeLabel");
            // One prefab, an object with a UILabel and a UIModifierWidget, serves as both the
            // detail row prefab and the modifier prefab.
            endgame.DetailRowPrefab = endgame.ModifierPrefab = EngineLoop.Prefab(() => new GameObject("Modifier", typeof(UILabel), typeof(UIModifierWidget)));
            endgame.LevelGrid = Child(endgame.gameObject, "LevelGrid").transform;
            // Five level buttons, Level1 to Level5, carry the levels 1 to 5. Each gets a
            // BoxCollider directly rather than through Button, and no click delegate is set here.
            for (int level = 1; level <= 5; level++)
            {
                var button = Child(endgame.LevelGrid.gameObject, "Level" + level).AddComponent<UITownHallLevelButton>();
                button.Level = level;
                button.BackgroundSprite = button.gameObject.AddComponent<UISprite>();
                button.gameObject.AddComponent<BoxCollider>();
            }
            // The stationed-troops button is a UIActionButtons whose click calls its own
            // ClickTroopsInfoEndgame.
            var stationed = Child(endgame.gameObject, "ButtonStationedTroops").AddComponent<UIActionButtons>();
            Button(stationed.gameObject, null, new EventDelegate(stationed, "ClickTroopsInfoEndgame"));
            View(uiRoot, "EndgameInfoTroopsView").gameObject.AddComponent<UIEndgameTroopsList>().EntryPrefab = Entry<UIEndgameStationedTroops>("StationedTroop");
        }

        // A slider whose amount is typed on the numpad.
        static UILabeledSlider Slider(GameObject holder, string numpadButton)
        {
            // The UILabeledSlider and its UISlider sit on the holder itself, while the numpad
            // button is the child named by numpadButton.
            var slider = holder.AddComponent<UILabeledSlider>();
            slider.Slider = holder.AddComponent<UISlider>();
            Button(holder, numpadButton, new EventDelegate(slider, "ShowNumpad"));
            return slider;
        }

        // A list entry prefab with a button per method, named like the method.
        static GameObject Entry<T>(string name, params string[] methods) where T : MonoBehaviour
        {
            // The factory keeps name and methods, so every entry made from it gets the same
            // buttons; with no methods given, the entry holds only its T component.
            return EngineLoop.Prefab(() =>
            {
                var entry = new GameObject(name).AddComponent<T>();
                foreach (string method in methods)
                {
                    Button(entry.gameObject, method, new EventDelegate(entry, method));
                }
                return entry.gameObject;
            });
        }

        // An action button prefab, named after its option.
        static ActionOptionButtons Option(ActionOption option, string method)
        {
            // The prefab object is named by the enum value's text, so ActionOption.Attack gives
            // "Attack", and it carries a TweenScale. The button made with a null name calls the
            // given method on the object's UIActionButtons.
            var prefab = EngineLoop.Prefab(() =>
            {
                var button = new GameObject(option.ToString(), typeof(TweenScale)).AddComponent<UIActionButtons>();
                Button(button.gameObject, null, new EventDelegate(button, method));
                return button.gameObject;
            });
            return new ActionOptionButtons { Option = option, Prefab = prefab };
        }

        /// <summary>
        /// Builds a plain new object without EngineLoop.Prefab and is called from inside the tile
        /// factory. Its label prefab is also a new object, named after the building plus "Label"
        /// ("CityLabel" for "City"), holding a UIWidget, a UIFollowTarget and a UIPveBuildingLabel.
        /// </summary>
        static Transform WorldBuilding(string name)
        {
            var building = new GameObject(name).AddComponent<ClickableWorldBuilding>();
            building.Renderer = building.gameObject.AddComponent<SpriteRenderer>();
            building.gameObject.AddComponent<PveFieldLabel>().LabelPrefab = new GameObject(name + "Label", typeof(UIWidget), typeof(UIFollowTarget), typeof(UIPveBuildingLabel));
            return building.transform;
        }
    }
}
