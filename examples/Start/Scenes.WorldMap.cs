using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    // The world map: the map object with its tile, building and troop prefabs under the world
    // root, the HUD of the world view (action buttons, info box, jump box, march and bookmark
    // buttons) under the world UI root, and the world's screens under UI Root, each named like the
    // field that shows it.
    public static partial class Scenes
    {
        static partial void BuildWorldMap(GameObject uiRoot)
        {
            var switcher = Object.FindObjectOfType<UISwitchMapView>() ?? TemporarySwitch(uiRoot);

            var map = Child(switcher.WorldRootObject, "WorldMap");
            map.AddComponent<WorldMapTroops>().TroopPrefab = EngineLoop.Prefab(() => new GameObject("Troop", typeof(MapTroop)));
            var world = map.AddComponent<WorldMap>();
            world.SizeX = 767;
            world.SizeY = 383;
            world.BorderMargin = 2;
            world.TileSizeX = 2;
            world.TileSizeY = 1;
            world.CellSizeX = 32;
            world.CellSizeY = 32;
            world.ViewSizeX = 12;
            world.ViewSizeY = 8;
            world.ViewOffset = 1;
            world.WorldMapCamera = switcher.WorldCamera.GetComponent<Camera>();
            world.GroundPrefab = EngineLoop.Prefab(() =>
            {
                var tile = new GameObject("Tile");
                tile.AddComponent<Animation>();
                var clickable = tile.AddComponent<ClickableTile>();
                clickable.Renderer = tile.AddComponent<SpriteRenderer>();
                clickable.RandomSprites = new[] { new Sprite { name = "ground" } };
                clickable.EndgameGroundSprites = new[] { new Sprite { name = "ground_blocked" } };
                clickable.BuildingPrefab = WorldBuilding("City");
                clickable.ResourceFieldPrefab = WorldBuilding("ResourceField");
                clickable.JunkyardPrefab = WorldBuilding("Junkyard");
                clickable.EndgamePrefab = WorldBuilding("EndgameGoal");
                clickable.EndgamePrefab.gameObject.AddComponent<EndgameGoalBuilding>();
                return tile;
            }).transform;
            Child(switcher.WorldUiRootObject, "LabelPool").tag = "UILabelPool";
            map.AddComponent<TrailManager>();
            map.AddComponent<UIWorldMapHandler>();
            map.AddComponent<PoolBossInitialize>();

            var hud = switcher.WorldUiRootObject;
            var options = Object.FindObjectOfType<UIActionOptions>() ?? Child(hud, "ActionOptions", typeof(UIFollowTarget), typeof(UIActionOptions)).GetComponent<UIActionOptions>();
            options.OptionMapping = (options.OptionMapping ?? new ActionOptionButtons[0]).Concat(new[]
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
            }).ToArray();
            var box = Child(hud, "WorldInfoBox", typeof(UISprite), typeof(UITweenGroup), typeof(UIWorldInfoBox)).GetComponent<UIWorldInfoBox>();
            box.Instance = box;
            var jump = Child(hud, "JumpToBox").AddComponent<UIJumpToBox>();
            jump.InputX = Child(jump.gameObject, "InputX", typeof(UINumpadInput)).GetComponent<UINumpadInput>();
            jump.InputX.MaxValue = world.SizeX;
            jump.InputY = Child(jump.gameObject, "InputY", typeof(UINumpadInput)).GetComponent<UINumpadInput>();
            jump.InputY.MaxValue = world.SizeY;
            Button(jump.gameObject, "ButtonJump", jump, "JumpToCoordinates");
            Button(jump.gameObject, "ButtonHome", jump, "JumpToHome");

            var numpad = View(uiRoot, "Numpad", typeof(UINumpad)).GetComponent<UINumpad>();
            for (int digit = 0; digit <= 9; digit++)
            {
                Button(numpad.gameObject, "Numpad" + digit, numpad, "AddNumber").GetComponent<UIButton>().onClick[0].parameters[0].value = digit.ToString();
            }
            Button(numpad.gameObject, "NumpadDelete", numpad, "RemoveLastNumber");
            numpad.OkayButton = Button(numpad.gameObject, "NumpadOk", numpad, "Submit").GetComponent<UIButton>();

            var marches = View(uiRoot, "OwnMarchOverview", typeof(UIOwnMarchOverview));
            marches.GetComponent<UIOwnMarchOverview>().EntryPrefab = Entry<UIOwnMarchEntry>("MarchEntry", "ShowOnMap", "ShowDetails", "ShowSpeedup", "DoRetreat");
            var outgoing = Child(hud, "OutgoingMarchesButton", typeof(UIOutgoingMarchesButton)).GetComponent<UIOutgoingMarchesButton>();
            outgoing.TweenCount = Child(outgoing.gameObject, "Count", typeof(UILabel), typeof(TweenScale)).GetComponent<TweenScale>();
            outgoing.CountLabel = outgoing.TweenCount.GetComponent<UILabel>();
            Button(outgoing.gameObject, "ButtonMarches", marches.GetComponent<UIView>(), "Show");
            var warning = Child(hud, "IncomingAttackWarning", typeof(UISprite), typeof(TweenAlpha), typeof(UIOnIncomingAttack), typeof(UIActionButtons));
            warning.AddComponent<UIButton>().onClick.Add(new EventDelegate(warning.GetComponent<UIActionButtons>(), "ShowAgency"));
            var bookmarks = View(uiRoot, "BookmarkView", typeof(UIBookmarkView));
            bookmarks.GetComponent<UIBookmarkView>().BookmarkPrefab = Entry<UIBookmarkEntry>("BookmarkEntry", "ClickGoto", "ClickShare", "ClickRemove");
            Button(bookmarks, "ButtonBookmarks", bookmarks.GetComponent<UIBookmarkView>(), "SetModeBookmarks");
            Button(bookmarks, "ButtonJunkyards", bookmarks.GetComponent<UIBookmarkView>(), "SetModeJunkyards");
            Button(hud, "BookmarksButton", bookmarks.GetComponent<UIView>(), "Show");
            var confirmDelete = View(uiRoot, "ConfirmDeleteView");
            bookmarks.GetComponent<UIBookmarkView>().ConfirmDeleteView = confirmDelete.GetComponent<UIView>();
            Button(confirmDelete, "ButtonConfirmDelete", bookmarks.GetComponent<UIBookmarkView>(), "ConfirmDelete");

            var userMenu = View(uiRoot, "UserInteractionMenu", typeof(UIUserInteractionMenu)).GetComponent<UIUserInteractionMenu>();
            userMenu.ButtonTable = Child(userMenu.gameObject, "Buttons", typeof(UITable)).GetComponent<UITable>();
            userMenu.SendMessageButton = Button(userMenu.ButtonTable.gameObject, "ButtonSendMessage", userMenu, "SendPrivateMessage");
            userMenu.BlockButton = Button(userMenu.ButtonTable.gameObject, "ButtonBlock", userMenu, "BlockUser");
            userMenu.AllianceInviteButton = Button(userMenu.ButtonTable.gameObject, "ButtonInvite", userMenu, "SendInvite");
            userMenu.AllianceButton = Button(userMenu.ButtonTable.gameObject, "ButtonAllianceProfile", userMenu, "ShowAllianceProfile");
            userMenu.AllianceSendResourceButton = Button(userMenu.ButtonTable.gameObject, "ButtonSendResources", userMenu, "SendResources");
            userMenu.AssignTitlesButton = Button(userMenu.ButtonTable.gameObject, "ButtonAssignTitles", userMenu, "AssignTitles");
            Child(userMenu.AssignTitlesButton, "Label", typeof(UILabel));
            var junkyard = View(uiRoot, "JunkyardInfoView", typeof(UIJunkyardInfo));
            Button(junkyard, "ButtonClose", junkyard.GetComponent<UIJunkyardInfo>(), "ClickCloseButton");

            var prepare = View(uiRoot, "PrepareMarchView", typeof(UIPrepareMarchView)).GetComponent<UIPrepareMarchView>();
            prepare.UIVehicles = new UIVehicle[3];
            for (int i = 0; i < prepare.UIVehicles.Length; i++)
            {
                prepare.UIVehicles[i] = Child(prepare.gameObject, "Vehicle" + (i + 1), typeof(BoxCollider), typeof(UIVehicle)).GetComponent<UIVehicle>();
                prepare.UIVehicles[i].VehicleSlotIndex = 53 + i;
                prepare.UIVehicles[i].Collider = prepare.UIVehicles[i].GetComponent<BoxCollider>();
                prepare.UIVehicles[i].SlotSprites = new[] { new GameObject("Slot1", typeof(UISprite)), new GameObject("Slot2", typeof(UISprite)), new GameObject("Slot3", typeof(UISprite)), new GameObject("Slot4", typeof(UISprite)), new GameObject("Slot5", typeof(UISprite)) }.Select(slot => slot.GetComponent<UISprite>()).ToArray();
                Array.ForEach(prepare.UIVehicles[i].SlotSprites, slot => slot.transform.SetParent(prepare.UIVehicles[i].transform));
                prepare.UIVehicles[i].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(prepare.UIVehicles[i], "SelectThisVehicle"));
            }
            var start = View(uiRoot, "StartMarchView", typeof(FFSliderGroupConstraint), typeof(UIStartMarch)).GetComponent<UIStartMarch>();
            start.BoostsCheckboxes = new[] { "Boost1", "Boost2", "Boost3", "Boost4" }.Select(name => Child(start.gameObject, name, typeof(UISprite)).GetComponent<UISprite>()).ToArray();
            start.UnitSliderPrefab = EngineLoop.Prefab(() => Slider(new GameObject("UnitSlider", typeof(UIPassSoldierCountValue))).gameObject);
            start.UnitSliderPrefab.GetComponent<UIPassSoldierCountValue>().Slider = start.UnitSliderPrefab.GetComponent<UILabeledSlider>();
            Button(start.gameObject, "ButtonQueueAll", start, "ButtonQueueAll");
            start.StartButton = Button(start.gameObject, "ButtonSendMarch", start, "ButtonSendMarch").GetComponent<UIButton>();
            Button(start.gameObject, "ButtonHero", start, "ToggleHero");
            Button(start.gameObject, "ButtonBack", start, "CloseAndGoBack");
            var guest = View(uiRoot, "ModalSendGuestTroops", typeof(UIModalSendGuestTroop));
            guest.GetComponent<UIModalSendGuestTroop>().ButtonSend = Button(guest, "ButtonSend", guest.GetComponent<UIModalSendGuestTroop>(), "ConfirmButton").GetComponent<UIButton>();

            var spy = View(uiRoot, "PrepareSpyView", typeof(UISendSpyDialog));
            Button(spy, "ButtonSendSpy", spy.GetComponent<UISendSpyDialog>(), "SendSpy");
            var send = View(uiRoot, "SendResourcesView", typeof(UISendResources)).GetComponent<UISendResources>();
            send.Sliders = new[] { "Type1", "Type2", "Type3", "Type4", "Type5" }.Select(name => Slider(Child(send.gameObject, "Slider" + name))).ToArray();
            send.SubmitButton = Button(send.gameObject, "ButtonSubmit", send, "Submit").GetComponent<UIButton>();

            View(uiRoot, "TroopDetailsView", typeof(UITroopDetails)).GetComponent<UITroopDetails>().UnitPrefab = Entry<UIRewardUnit>("Unit");
            var recall = View(uiRoot, "TroopRecallModalView", typeof(UIRecallTroopModal));
            Button(recall, "ButtonRecallGold", recall.GetComponent<UIRecallTroopModal>(), "RecallWithGold");
            Button(recall, "ButtonRecallItem", recall.GetComponent<UIRecallTroopModal>(), "RecallWithItem");

            var incoming = View(uiRoot, "IncomingMarchesView", typeof(UIIncomingMarches)).GetComponent<UIIncomingMarches>();
            incoming.EntryPrefab = Entry<UIIncomingMarchEntry>("IncomingEntry", "GetDetails", "ShowOnMap");
            incoming.DetailView = View(uiRoot, "IncomingTroopDetails", typeof(UITroopDetailReport)).GetComponent<UIView>();
            incoming.DetailView.GetComponent<UITroopDetailReport>().UnitPrefab = Entry<UIRewardUnit>("Unit");

            var teleport = View(uiRoot, "ModalTeleport", typeof(UITeleportDistrictModal));
            Button(teleport, "ButtonTeleport", teleport.GetComponent<UITeleportDistrictModal>(), "Teleport");
            View(uiRoot, "WorldTransferView", typeof(UIWorldTransferView)).GetComponent<UIWorldTransferView>().WorldPrefab = Entry<UIWorldTransferEntry>("WorldEntry", "InitiateTransfer");

            var create = View(uiRoot, "AddBookmarkView", typeof(UICreateBookmark));
            Button(create, "ButtonSave", create.GetComponent<UICreateBookmark>(), "SaveBookmark");
            Button(create, "ButtonShare", create.GetComponent<UICreateBookmark>(), "SharePosition");

            var endgame = View(uiRoot, "EndgameInfoView", typeof(UIEndgameOverview)).GetComponent<UIEndgameOverview>();
            endgame.DetailView = View(uiRoot, "EndgameLevelDetailView").GetComponent<UIView>();
            endgame.DetailRowPrefab = endgame.ModifierPrefab = EngineLoop.Prefab(() => new GameObject("Modifier", typeof(UILabel), typeof(UIModifierWidget)));
            endgame.LevelGrid = Child(endgame.gameObject, "LevelGrid").transform;
            for (int level = 1; level <= 5; level++)
            {
                Child(endgame.LevelGrid.gameObject, "Level" + level, typeof(UISprite), typeof(UITownHallLevelButton)).GetComponent<UITownHallLevelButton>().Level = level;
            }
            var troops = Child(endgame.gameObject, "ButtonStationedTroops", typeof(UIActionButtons));
            troops.AddComponent<UIButton>().onClick.Add(new EventDelegate(troops.GetComponent<UIActionButtons>(), "ClickTroopsInfoEndgame"));
            View(uiRoot, "EndgameInfoTroopsView", typeof(UIEndgameTroopsList)).GetComponent<UIEndgameTroopsList>().EntryPrefab = Entry<UIEndgameStationedTroops>("StationedTroop");
        }

        static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            foreach (Type type in components)
            {
                child.AddComponent(type);
            }
            return child;
        }

        // A slider whose amount is typed on the numpad.
        static UILabeledSlider Slider(GameObject holder)
        {
            var slider = holder.AddComponent<UILabeledSlider>();
            slider.Slider = holder.AddComponent<UISlider>();
            Button(holder, "ButtonAmount" + holder.name.Replace("Slider", ""), slider, "ShowNumpad");
            return slider;
        }

        static GameObject View(GameObject parent, string name, params Type[] components)
        {
            var view = Child(parent, name, typeof(UITweenGroup), typeof(UIView));
            foreach (Type type in components)
            {
                view.AddComponent(type);
            }
            view.SetActive(false);
            return view;
        }

        static GameObject Button(GameObject parent, string name, MonoBehaviour target, string method)
        {
            var button = Child(parent, name, typeof(UIButton));
            button.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
            return button;
        }

        // A list entry prefab with a button per method, named like the method.
        static GameObject Entry<T>(string name, params string[] methods) where T : MonoBehaviour
        {
            return EngineLoop.Prefab(() =>
            {
                var entry = new GameObject(name);
                var component = entry.AddComponent<T>();
                foreach (string method in methods)
                {
                    Button(entry, method, component, method);
                }
                return entry;
            });
        }

        static ActionOptionButtons Option(ActionOption option, string method)
        {
            return new ActionOptionButtons
            {
                Option = option,
                Prefab = EngineLoop.Prefab(() =>
                {
                    var button = new GameObject(option.ToString(), typeof(TweenScale), typeof(UIActionButtons));
                    button.AddComponent<UIButton>().onClick.Add(new EventDelegate(button.GetComponent<UIActionButtons>(), method));
                    return button;
                })
            };
        }

        static Transform WorldBuilding(string name)
        {
            var building = new GameObject(name);
            building.AddComponent<ClickableWorldBuilding>().Renderer = building.AddComponent<SpriteRenderer>();
            building.AddComponent<PveFieldLabel>().LabelPrefab = EngineLoop.Prefab(() => new GameObject(name + "Label", typeof(UIWidget), typeof(UIFollowTarget), typeof(UIPveBuildingLabel)));
            return building.transform;
        }

        static UISwitchMapView TemporarySwitch(GameObject uiRoot)
        {
            new GameObject("UIOverlay").AddComponent<UIOverlay>().transform.SetParent(uiRoot.transform);
            var switcher = new GameObject("MapSwitch").AddComponent<UISwitchMapView>();
            switcher.transform.SetParent(uiRoot.transform);
            foreach (string name in new[] { "Base", "World" })
            {
                var root = new GameObject(name + "RootObject");
                var uiPart = new GameObject(name + "UiRootObject");
                uiPart.transform.SetParent(uiRoot.transform);
                uiPart.AddComponent<UITweenGroup>();
                var camera = new GameObject(name + "Camera");
                camera.AddComponent<Camera>();
                camera.AddComponent<CameraTouchMovement>();
                var mover = camera.AddComponent<CameraMovementController>();
                mover.IsBaseCamera = name == "Base";
                mover.OrthoSizeMin = 3;
                mover.OrthoSizeMax = 6;
                typeof(UISwitchMapView).GetField(name + "RootObject").SetValue(switcher, root);
                typeof(UISwitchMapView).GetField(name + "UiRootObject").SetValue(switcher, uiPart);
                typeof(UISwitchMapView).GetField(name + "Camera").SetValue(switcher, camera);
            }
            return switcher;
        }
    }
}
