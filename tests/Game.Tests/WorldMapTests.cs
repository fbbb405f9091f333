/*
 * Drives the game client through its world map UI against a scripted server held by TestHost. Each
 * test begins with Start, which opens the map and waits for the first area subscription. The test
 * then feeds server messages with Push or PushOnRequest, taps named UI objects and asserts on the
 * requests the client sent and on scene state. Helpers build the EVENT and MapEvent JSON
 * envelopes, register owned buildings and marches, and wait through TestHost.Run, whose result the
 * tests assert as whether a condition came true. Sent reads the host field that Start sets, so
 * Start must run before it.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs tests of one collection one after another rather than in parallel, which keeps
    /// these tests off each other's static game state such as GameApi.Instance and
    /// global::Start.Player.
    /// </summary>
    [Collection("EngineLoop")]
    public class WorldMapTests
    {
        /// <summary>
        /// Set by Start and read by Sent; each test also holds the same object in a local taken
        /// from Start's return value.
        /// </summary>
        private TestHost host;

        /// <summary>
        /// Starts the game, runs three engine frames, taps the main-menu switch and waits until the
        /// client has sent subscribeAreas. Every test calls this inside a using block, so the host
        /// is disposed when the test ends.
        /// </summary>
        private TestHost Start()
        {
            host = new TestHost();
            host.StartGame();
            EngineLoop.Run(3);
            Tap("MainMenuButtonSwitch");
            Assert.True(TestHost.Run(() => Sent("subscribeAreas") != null));
            return host;
        }

        /// <summary>
        /// Returns the last request of that action the fake server received, or null when none was
        /// sent; after a second jump, checks therefore see the newest subscription list.
        /// </summary>
        private JObject Sent(string action)
        {
            return host.Server.Received(action).LastOrDefault();
        }

        /// <summary>
        /// Waits until the player's screen text contains the given text; used for messages and
        /// labels the test has no handle on.
        /// </summary>
        private static bool Shows(string text)
        {
            return TestHost.Run(() => global::Start.Player.Screen().Contains(text));
        }

        /// <summary>
        /// Builds a MapEvent envelope from the event type, the area key it belongs to (such as
        /// "0,0") and a positional Values array. For AddCity and AddResource the tile x and y come
        /// first; for AddTroops the troop id does.
        /// </summary>
        private static string MapEvent(string type, string area, params object[] values)
        {
            return new JObject { { "Type", "EVENT" }, { "Key", "MapEvent" }, { "MapEventType", type }, { "Data", new JObject { { "Area", area }, { "Values", JArray.FromObject(values) } } } }.ToString();
        }

        /// <summary>
        /// Taps each named object in order, first waiting for it to appear and failing with its
        /// name if it never does or the tap is refused. One engine step after each tap lets the UI
        /// react before the next name is looked up.
        /// </summary>
        private static void Tap(params string[] names)
        {
            foreach (string name in names)
            {
                Assert.True(TestHost.Run(() => global::Start.Player.Find(name) != null), name + " is not shown");
                Assert.True(UICamera.Tap(global::Start.Player.Find(name)), name);
                EngineLoop.Step();
            }
        }

        /// <summary>
        /// Types a number through the numpad that opens from the input: Enter("InputX", 40) taps
        /// InputX, then Numpad4, Numpad0 and NumpadOk.
        /// </summary>
        private static void Enter(string input, int value)
        {
            Tap(input);
            Tap(value.ToString().Select(digit => "Numpad" + digit).Concat(new[] { "NumpadOk" }).ToArray());
        }

        // The jump box's way to a tile: both coordinates on the numpad, then Jump, which selects it.
        private static void JumpTo(int x, int y)
        {
            Enter("InputX", x);
            Enter("InputY", y);
            Tap("ButtonJump");
            // Passes only once the map handler's current tile has reached the requested
            // coordinates.
            Assert.True(TestHost.Run(() => UIWorldMapHandler.CurrentX == x && UIWorldMapHandler.CurrentY == y));
        }


        [Fact]
        public void BrowsingSubscribesTheAreasAroundTheViewFillsThemAndJumpsToCoordinates()
        {
            using (var host = Start())
            {
                // Assert.Equal on arrays compares in order, so the first subscription must list
                // exactly these four areas in this order.
                Assert.Equal(new[] { "0,0", "1,0", "0,1", "1,1" }, Sent("subscribeAreas")["Params"]["areas"].ToObject<string[]>());
                // A Subscribed event for area 0,0 precedes its content; AddCity then puts a city
                // named Neighbour on tile 12,22.
                host.Server.Push(MapEvent("Subscribed", "0,0"));
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 0, "Neighbour", 3, 0, 0, false, 1));
                // The null-conditional covers the tile not yet being active while the wait polls.
                Assert.True(TestHost.Run(() => ClickableTile.GetActiveTile(12, 22)?.GetBuilding() != null));
                Assert.Equal("Neighbour", ClickableTile.GetActiveTile(12, 22).GetBuilding().GetName());

                Enter("InputX", 40);
                Enter("InputY", 100);
                Tap("ButtonJump");
                // After jumping to (40,100), the newest subscription must include area 1,3, the
                // area the field for that tile is pushed into next.
                Assert.True(TestHost.Run(() => Sent("subscribeAreas")["Params"]["areas"].ToObject<string[]>().Contains("1,3")));
                host.Server.Push(MapEvent("AddResource", "1,3", 40, 100, 0, 1, 3, 5000, 0, 0));
                // The jump selects the tile, and the building becomes the selection once the field
                // for (40,100) arrives afterwards.
                Assert.True(TestHost.Run(() => UIWorldMapHandler.SelectedBuilding != null));
            }
        }

        [Fact]
        public void InspectingACityAsksForItsOwnerAndOpensThePlayerMenu()
        {
            using (var host = Start())
            {
                // There is no Placed wait here; the city must be handled before the jump
                // completes, after which the client asks for the owner with getPlayerInfo.
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 3, "Neighbour", 3, 0, 0, false, 1));
                Enter("InputX", 12);
                Enter("InputY", 22);
                Tap("ButtonJump");
                Assert.True(TestHost.Run(() => Sent("getPlayerInfo") != null));
                // The reply names the owner and its alliance; the info box must show the name as
                // subtitle and the alliance name in its description.
                host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"PlayerInfo\",\"Data\":{\"Id\":7,\"AllianceId\":3,\"Name\":\"Neighbour\",\"AllianceName\":\"Wolves\",\"Power\":1234,\"WorldId\":1}}");
                var box = Object.FindObjectOfType<UIWorldInfoBox>();
                Assert.True(TestHost.Run(() => box.LabelSubTitle.text == "Neighbour"));
                Assert.Contains("Wolves", box.AdditionalDescriptionLabel.text);

                // The PlayerInfo button opens the interaction menu, titled with the owner's name.
                Tap("PlayerInfo(Clone)");
                var menu = Object.FindObjectOfType<UIUserInteractionMenu>();
                Assert.Equal("Neighbour", menu.Title.text);
            }
        }

        /// <summary>
        /// Builds a plain EVENT envelope; JToken.FromObject lets Data be an object or an array, as
        /// the Junkyards event uses.
        /// </summary>
        private static string Event(string key, object data)
        {
            return new JObject { { "Type", "EVENT" }, { "Key", key }, { "Data", JToken.FromObject(data) } }.ToString();
        }

        /// <summary>
        /// Pushes one BuildingCreated per building and waits until GameApi lists its Id before
        /// pushing the next. The Id is read back through JObject because the buildings are
        /// anonymous objects.
        /// </summary>
        private static void Own(TestHost host, params object[] buildings)
        {
            foreach (object building in buildings)
            {
                host.Server.Push(Event("BuildingCreated", building));
                long id = (long)JObject.FromObject(building)["Id"];
                Assert.True(TestHost.Run(() => GameApi.Instance.Buildings.ContainsKey(id)));
            }
        }

        // Waits until the map holds the city or field pushed for that tile.
        private static void Placed(int x, int y)
        {
            // Either a city or a resource field counts, so the same wait serves both kinds of
            // tile.
            Assert.True(TestHost.Run(() => WorldMap.MapCache.Get(x, y).City != null || WorldMap.MapCache.Get(x, y).ResourceField != null), x + "," + y + " is not on the map");
        }

        // The server's answer to a march: the player's troop and its appearance on the map.
        private static void March(TestHost host, string id, int toX, int toY, string action = "DISPATCHED")
        {
            // Both messages share this server time, so the troop record and the map marker start
            // at the same moment and end 60000 ms later.
            long now = GameApi.Instance.GetServerTime();
            // The troop carries 20 melee_1 units, which the details view later reports as "20
            // units"; action fills one slot of the positional Values and defaults to DISPATCHED.
            host.Server.Push(Event("TroopsAdded", new { Id = id, Units = new { melee_1 = 20 }, Boosts = new object[0], ActiveSkills = new object[0], Values = new object[] { false, toX, toY, "HARVEST", action, now, now + 60000, 0, now, null, null, 0, 0, "Field" } }));
            host.Server.Push(MapEvent("AddTroops", "0,0", id, 10, 20, toX, toY, 1, 0, "Player1", 20, now, now + 60000, 0, 0, now, 0, 0, true, 1));
            // Both the map marker and the GameApi troop entry must exist before the helper
            // returns.
            Assert.True(TestHost.Run(() => MapTroop.GetTroopById(id) != null && GameApi.Instance.Troops.ContainsKey(id)));
        }

        [Fact]
        public void HarvestingAFieldSendsTheChosenVehicleAndUnits()
        {
            using (var host = Start())
            {
                // The vehicle building sits in slot 53, the slot the wait below checks with
                // GetBuildingAtSlotId.
                Own(host, new { Id = 101, Type = "hq", Level = 1, Slot = 1 }, new { Id = 102, Type = "vehicle_speed", Level = 1, Slot = 53 });
                // Gives the player 50 melee_1 units, more than the 20 sent.
                host.Server.Push(Event("UnitChange", new { UserId = 1, Key = "melee_1", NewValue = 50, OldValue = 0 }));
                host.Server.Push(MapEvent("AddResource", "0,0", 14, 22, 0, 1, 3, 5000, 0, 0));
                Assert.True(TestHost.Run(() => GameApi.Instance.GetBuildingAtSlotId(53) != null && ClickableTile.GetActiveTile(14, 22)?.GetBuilding() != null));
                Enter("InputX", 14);
                Enter("InputY", 22);
                // The jump selects the field, Camp opens the march setup, and Vehicle1 picks the
                // vehicle that the dispatch reports as building 102.
                Tap("ButtonJump", "Camp(Clone)", "Vehicle1");
                Enter("ButtonAmountUnit", 20);
                Tap("ButtonSendMarch");
                Assert.True(TestHost.Run(() => Sent("dispatchTroops") != null));
                var dispatch = Sent("dispatchTroops")["Params"];
                Assert.Equal(102, (int)dispatch["vehicleId"]);
                Assert.Equal(14, (int)dispatch["x"]);
                Assert.Equal(20, (int)dispatch["troops"]["melee_1"]);

                // Once the server answers with the march, the new troop becomes the map selection,
                // and its object is named after the troop id.
                March(host, "m1", 14, 22);
                Assert.Same(MapTroop.GetTroopById("m1"), UIWorldMapHandler.SelectedTroop);
                Assert.Equal("Troop_m1", MapTroop.GetTroopById("m1").name);
            }
        }

        [Fact]
        public void OwnMarchesAreListedSpedUpAndRecalled()
        {
            using (var host = Start())
            {
                // Gives two marchSpeed_50 items so the speed-up list has one to offer.
                host.Server.Push(Event("ItemChange", new { UserId = 1, Key = "marchSpeed_50", NewValue = 2, OldValue = 0 }));
                March(host, "m1", 14, 22);
                Tap("ButtonMarches", "ShowSpeedup");
                GameObject item = null;
                // The item entry is found by its key name; the assignment inside the lambda keeps
                // the found object for the tap below.
                Assert.True(TestHost.Run(() => (item = global::Start.Player.Find("marchSpeed_50")) != null));
                Assert.True(UICamera.Tap(item.transform.Find("UseButton").gameObject));
                Assert.True(TestHost.Run(() => Sent("speedupTroops") != null));
                Assert.Equal("marchSpeed_50", (string)Sent("speedupTroops")["Params"]["itemKey"]);

                Tap("ButtonMarches", "ShowDetails");
                var details = Object.FindObjectOfType<UITroopDetails>();
                // The title and unit count come from the HARVEST intention and the 20 units that
                // March pushed.
                Assert.Equal("Harvest", details.TitleLabel.text);
                Assert.Equal("20 units", details.UnitCountLabel.text);

                Tap("ButtonMarches");
                Assert.True(TestHost.Run(() => global::Start.Player.Find("MarchEntry(Clone)") != null));
                // DoRetreat on the march entry, then the recall confirmation; the request must
                // name troop m1.
                Tap("DoRetreat", "ButtonRecallItem");
                Assert.True(TestHost.Run(() => Sent("recallTroops") != null));
                Assert.Equal("m1", (string)Sent("recallTroops")["Params"]["troopsId"]);

                long now = GameApi.Instance.GetServerTime();
                // The server's answer is a RETURNING troop update and a matching map update with a
                // 30000 ms return. The troop state must switch and the recall dialog must close.
                host.Server.Push(Event("TroopsUpdated", new { Id = "m1", Values = new object[] { "RETURNING", now, now + 30000, 0, now, null, null, 0, 0 } }));
                host.Server.Push(MapEvent("UpdateTroopsAction", "0,0", "m1", 14, 22, 10, 20, 20, now, now + 30000, 1, 0, now));
                Assert.True(TestHost.Run(() => MapTroop.GetTroopById("m1").State == CALTAVIA.Network.Messages.ActionType.RETURNING));
                Assert.True(TestHost.Run(() => global::Start.Player.Find("TroopRecallModalView") == null));

                // Removing the troop both from the player's troops and from the map must take it
                // off the map and out of the march list.
                host.Server.Push(Event("TroopsRemoved", new { Id = "m1" }));
                host.Server.Push(MapEvent("RemoveTroops", "0,0", "m1"));
                Assert.True(TestHost.Run(() => MapTroop.GetTroopById("m1") == null && global::Start.Player.Find("MarchEntry(Clone)") == null));
            }
        }

        [Fact]
        public void SpyingOnAnEnemyCitySendsASpyThere()
        {
            using (var host = Start())
            {
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 0, "Neighbour", 3, 0, 0, false, 1));
                // Placed runs before JumpTo, so the tile already holds the city when it is
                // selected and Scout is offered.
                Placed(12, 22);
                JumpTo(12, 22);
                Tap("Scout(Clone)");
                // The spy dialog names the target city's owner.
                Assert.Contains("Neighbour", Object.FindObjectOfType<UISendSpyDialog>().BodyLabel.text);
                Tap("ButtonSendSpy");
                Assert.True(TestHost.Run(() => Sent("dispatchSpy") != null));
                Assert.Equal(12, (int)Sent("dispatchSpy")["Params"]["x"]);
                Assert.Equal(22, (int)Sent("dispatchSpy")["Params"]["y"]);
            }
        }

        [Fact]
        public void ResourcesAreSentToAnAllianceMembersCity()
        {
            using (var host = Start())
            {
                // An hq plus a resource building; then alliance 3 membership and 1000 of TYPE_1,
                // of which 500 are sent.
                Own(host, new { Id = 101, Type = "hq", Level = 1, Slot = 1 }, new { Id = 103, Type = "resource_type1", Level = 1, Slot = 2 });
                host.Server.Push(Event("AllianceJoined", new { Id = 3, Name = "Wolves", Role = 0 }));
                host.Server.Push(Event("ResourceChange", new { UserId = 1, Resource = "TYPE_1", NewValue = 1000, Timestamp = GameApi.Instance.GetServerTime() }));
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 3, "Friend", 3, 0, 0, false, 1));
                // PushOnRequest holds this reply until the client sends getResourceTransferInfo;
                // its Id 7 is the target the dispatch must carry.
                host.Server.PushOnRequest("getResourceTransferInfo", Event("ResourceTransferInfo", new { Id = 7, Name = "Friend", X = 12, Y = 22 }));
                Placed(12, 22);
                JumpTo(12, 22);
                Tap("SendResourcesDirect(Clone)");
                Enter("ButtonAmountType1", 500);
                Tap("ButtonSubmit");
                Assert.True(TestHost.Run(() => Sent("dispatchResources") != null));
                Assert.Equal(7, (int)Sent("dispatchResources")["Params"]["targetPlayerId"]);
                Assert.Equal(500, (int)Sent("dispatchResources")["Params"]["TYPE_1"]);
            }
        }

        /// <summary>
        /// Builds one incoming troop record for CollisionAdded. PlayerId 1 is named Player1 and any
        /// other id Raider, with 30 units from (40,60) ending one minute after the current server
        /// time; start sets both Start and ProgressTime.
        /// </summary>
        private static object Incoming(string id, long playerId, string intention, int x, int y, long start)
        {
            long now = GameApi.Instance.GetServerTime();
            return new { Id = id, PlayerId = playerId, Name = playerId == 1 ? "Player1" : "Raider", Type = 0, Intention = intention, Action = 0, UnitCount = 30, X = x, Y = y, FromX = 40, FromY = 60, WorldId = 1, FromWorldId = 1, Start = start, End = now + 60000, ProgressTime = start, Progress = 0 };
        }

        [Fact]
        public void AnIncomingAttackWarnsIsDetailedAndACollidingMarchIsRecalled()
        {
            using (var host = Start())
            {
                Own(host, new { Id = 104, Type = "intelligence_agency", Level = 4, Slot = 3 });
                // Ninety frames without a collision must leave the warning invisible and its tween
                // off.
                var warning = Object.FindObjectOfType<UIOnIncomingAttack>();
                EngineLoop.Run(90);
                Assert.Equal(0f, warning.GetComponent<UISprite>().alpha);
                Assert.False(warning.PlayTween.enabled);
                long now = GameApi.Instance.GetServerTime();
                host.Server.Push(Event("CollisionAdded", new { Key = "10,20", X = 10, Y = 20, IncomingTroops = new[] { Incoming("e1", 9, "ATTACK_CITY", 10, 20, now) } }));
                // One enemy ATTACK_CITY at (10,20) must raise AlertLevel to 2 and start the
                // warning tween, which is still on after another 90 frames.
                Assert.True(TestHost.Run(() => GameApi.Instance.IncomingCollisions.AlertLevel == 2 && warning.PlayTween.enabled));
                EngineLoop.Run(90);
                Assert.True(warning.PlayTween.enabled);
                Tap("ButtonIncoming");
                Assert.True(TestHost.Run(() => global::Start.Player.Find("IncomingEntry(Clone)") != null));
                Assert.Equal("Raider", global::Start.Player.Find("IncomingEntry(Clone)").GetComponent<UIIncomingMarchEntry>().TitleLabel.text);
                // The entry names the attacker, and its ShowOnMap button stays hidden.
                Assert.False(global::Start.Player.Find("IncomingEntry(Clone)").transform.Find("ShowOnMap").gameObject.activeSelf);
                // Details are answered only when the client asks for getIncomingTroopsDetails
                // after GetDetails.
                host.Server.PushOnRequest("getIncomingTroopsDetails", Event("IncomingTroopsDetails", new { Name = "Raider", Units = new { melee_1 = 30 } }));
                Tap("GetDetails");
                Assert.True(TestHost.Run(() => global::Start.Player.Find("IncomingTroopDetails") != null));
                Assert.Equal("Raider", Object.FindObjectOfType<UITroopDetailReport>().TitleLabel.text);

                // A second collision at (14,22) holds m1 with PlayerId 1 and enemy e2, which
                // started five seconds earlier; after confirmation the client must recall m1, not
                // e2.
                host.Server.Push(Event("CollisionAdded", new { Key = "14,22", X = 14, Y = 22, IncomingTroops = new[] { Incoming("m1", 1, "HARVEST", 14, 22, now), Incoming("e2", 9, "HARVEST", 14, 22, now - 5000) } }));
                Tap("ButtonConfirm");
                Assert.True(TestHost.Run(() => Sent("recallCollidingTroops") != null));
                Assert.Equal("m1", (string)Sent("recallCollidingTroops")["Params"]["troopsId"]);
            }
        }

        [Fact]
        public void TheLodgingListsTheTroopsStationedInTheCityAgainstItsCapacity()
        {
            using (var host = Start())
            {
                Own(host, new { Id = 105, Type = "guest_troops_lodging", Level = 1, Slot = 6 });
                // The guest reuses Incoming with Action overwritten to 4; its 30 units are what
                // the lodging reports against its capacity.
                var guest = JObject.FromObject(Incoming("g1", 9, "lend", 10, 20, GameApi.Instance.GetServerTime()));
                guest["Action"] = 4;
                host.Server.Push(Event("CollisionAdded", new { Key = "10,20", X = 10, Y = 20, IncomingTroops = new[] { guest } }));
                Assert.True(TestHost.Run(() => GameApi.Instance.IncomingCollisions.Guests.Count == 1));
                // The switch is tapped a second time (Start tapped it once), then the lodging
                // building and its info button.
                Tap("MainMenuButtonSwitch", "guest_troops_lodging", "ButtonInfo(Clone)");
                // 30 is the guest's UnitCount; the capacity appears with a thousands separator.
                Assert.True(Shows("30 / 1,000"));
                Assert.Equal("Raider", global::Start.Player.Find("IncomingEntry(Clone)").GetComponent<UIIncomingMarchEntry>().TitleLabel.text);
            }
        }

        [Fact]
        public void TheCityTeleportsToAChosenTileAndTransfersToAnotherWorld()
        {
            using (var host = Start())
            {
                Own(host, new { Id = 101, Type = "hq", Level = 7, Slot = 1 });
                JumpTo(30, 40);
                Tap("TeleportTo(Clone)", "ButtonTeleport");
                Assert.True(TestHost.Run(() => Sent("teleportTo") != null));
                Assert.Equal(30, (int)Sent("teleportTo")["Params"]["x"]);
                host.Server.Push(Event("TeleportBegin", new { X = 30, Y = 40, WorldId = 1 }));
                host.Server.Push(Event("TeleportEnd", new { Success = true, X = 30, Y = 40, WorldId = 1 }));
                // TeleportBegin, then TeleportEnd with Success, must move the player's city to the
                // target tile.
                Assert.True(TestHost.Run(() => GameApi.Instance.PlayerCity.X == 30 && GameApi.Instance.PlayerCity.Y == 40));

                // 400 days in milliseconds; the long literal keeps the product, 34,560,000,000,
                // from overflowing int.
                long created = GameApi.Instance.GetServerTime() - 400L * 24 * 3600 * 1000;
                // World 3 is created 353 days after the others, so it is 47 days old. It must read
                // "Too new", while world 2 reads "Move here".
                host.Server.PushOnRequest("getWorldInfo", Event("WorldInfo", new { Worlds = new[] { new { Id = 1, Name = "Local", Created = created, Population = 0.5, Status = 0 }, new { Id = 2, Name = "Second", Created = created, Population = 0.4, Status = 0 }, new { Id = 3, Name = "Young", Created = created + 353L * 24 * 3600 * 1000, Population = 0.4, Status = 0 } }, Cooldown = 0 }));
                // One server_teleporter item; using it from the special tab opens the world list.
                host.Server.Push(Event("ItemChange", new { UserId = 1, Key = "server_teleporter", NewValue = 1, OldValue = 0 }));
                Assert.True(TestHost.Run(() => GameApi.Instance.GetInventoryItemCount("server_teleporter") == 1));
                Tap("MainMenuButtonInventory", "TabMyItems", "TabSpecial");
                GameObject item = null;
                Assert.True(TestHost.Run(() => (item = global::Start.Player.Find("server_teleporter")) != null));
                Assert.True(UICamera.Tap(item.transform.Find("UseButton").gameObject));
                Assert.True(TestHost.Run(() => Object.FindObjectsOfType<UIWorldTransferEntry>().Length == 3));
                var second = Object.FindObjectsOfType<UIWorldTransferEntry>().Single(entry => entry.CurrentWorld.Id == 2);
                Assert.Equal("Move here", second.TransferButtonText.text);
                Assert.Equal("Too new", Object.FindObjectsOfType<UIWorldTransferEntry>().Single(entry => entry.CurrentWorld.Id == 3).TransferButtonText.text);
                // The current world 1 must refuse the tap on its transfer button.
                Assert.False(UICamera.Tap(Object.FindObjectsOfType<UIWorldTransferEntry>().Single(entry => entry.CurrentWorld.Id == 1).transform.Find("InitiateTransfer").gameObject));
                Assert.True(UICamera.Tap(second.transform.Find("InitiateTransfer").gameObject));
                Tap("ButtonConfirm");
                Assert.True(TestHost.Run(() => Sent("teleportToWorld") != null));
                Assert.Equal(2, (int)Sent("teleportToWorld")["Params"]["worldId"]);
            }
        }

        [Fact]
        public void ATileIsBookmarkedListedJumpedToAndDeleted()
        {
            using (var host = Start())
            {
                JumpTo(30, 40);
                Tap("Bookmark(Clone)");
                // The name is written into the input directly rather than typed.
                global::Start.Player.Find("InputString").GetComponent<UIInput>().value = "Meeting point";
                Tap("ButtonSave");
                Assert.True(TestHost.Run(() => Sent("bookmarkAdd") != null));
                var add = Sent("bookmarkAdd")["Params"];
                Assert.Equal("Meeting point", (string)add["name"]);
                Assert.Equal(30, (int)add["x"]);
                Assert.Equal(40, (int)add["y"]);
                host.Server.Push(Event("BookmarksAdded", new { Bookmarks = new[] { new { Id = 5, Type = 0, Name = "Meeting point", X = 30, Y = 40, W = 1 } } }));
                // The confirmed bookmark marks its tile.
                Assert.True(TestHost.Run(() => ClickableTile.GetActiveTile(30, 40).BookmarkObject.activeSelf));

                // ClosestPveResource adds a second list entry, titled "Nearest camp", with no
                // delete button.
                host.Server.Push(Event("ClosestPveResource", new { X = 25, Y = 33 }));
                // Jumping elsewhere first means going to the bookmark has to move the view back to
                // (30,40).
                JumpTo(12, 22);
                Tap("ButtonBookmarkList");
                Assert.True(TestHost.Run(() => Object.FindObjectsOfType<UIBookmarkEntry>().Length == 2));
                var camp = Object.FindObjectsOfType<UIBookmarkEntry>().Single(entry => entry.TitleLabel.text == "Nearest camp");
                Assert.False(camp.DeleteButton.gameObject.activeSelf);
                var meeting = Object.FindObjectsOfType<UIBookmarkEntry>().Single(entry => entry.TitleLabel.text == "Meeting point");
                Assert.True(UICamera.Tap(meeting.transform.Find("ClickGoto").gameObject));
                Assert.True(TestHost.Run(() => UIWorldMapHandler.CurrentX == 30 && UIWorldMapHandler.CurrentY == 40));

                // The list is opened again and the entry looked up afresh before removing it.
                Tap("ButtonBookmarkList");
                Assert.True(TestHost.Run(() => Object.FindObjectsOfType<UIBookmarkEntry>().Length == 2));
                meeting = Object.FindObjectsOfType<UIBookmarkEntry>().Single(entry => entry.TitleLabel.text == "Meeting point");
                Assert.True(UICamera.Tap(meeting.transform.Find("ClickRemove").gameObject));
                Tap("ButtonConfirmDelete");
                Assert.True(TestHost.Run(() => Sent("bookmarkRemove") != null));
                Assert.Equal(5, (int)Sent("bookmarkRemove")["Params"]["id"]);
                host.Server.Push(Event("BookmarksRemoved", new { Bookmarks = new[] { new { Id = 5, Type = 0, Name = "Meeting point", X = 30, Y = 40, W = 1 } } }));
                // Only the camp entry remains, and the tile's marker is off.
                Assert.True(TestHost.Run(() => Object.FindObjectsOfType<UIBookmarkEntry>().Length == 1 && !ClickableTile.GetActiveTile(30, 40).BookmarkObject.activeSelf));
            }
        }

        [Fact]
        public void AnEndgameGoalShowsItsHolderLevelAndStationedTroops()
        {
            using (var host = Start())
            {
                long now = GameApi.Instance.GetServerTime();
                host.Server.Push(Event("AllianceJoined", new { Id = 3, Name = "Wolves", Role = 0 }));
                // A goal held by alliance 3, the alliance joined just before, which the overview
                // must report as held by your alliance.
                host.Server.Push(Event("EndgameGoalUpdated", new { Id = 1, Key = "goal_1", State = 2, Owner = 3, OwnerName = "Wolves", Since = now - 60000, Until = now + 60000, X = 50, Y = 30 }));
                // This reply carries Data as an array with OccupationMs beside it, so it is built
                // by hand rather than with Event. The update with null Data follows, and goal 1's
                // info must then be present.
                host.Server.PushOnRequest("getEndgameStatus", new JObject { { "Type", "EVENT" }, { "Key", "EndgameGoalStatus" }, { "Data", JArray.FromObject(new[] { new { Id = 1, Count = 3, Period = 1, Progress = 0 } }) }, { "OccupationMs", 3600000 } }.ToString());
                host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"EndgameGoalUpdated\",\"Data\":null}");
                Assert.True(TestHost.Run(() => GameApi.Instance.GetEndgameGoalInfo(1) != null));
                host.Server.Push(MapEvent("AddResource", "1,0", 50, 30, 4, 5, 1, 0, 0, 0));
                // A stationed troop s1 at the goal tile (50,30); the 25 after Player1 is the count
                // the stationed list sums.
                host.Server.Push(MapEvent("AddTroops", "1,0", "s1", 10, 20, 50, 30, 1, 3, "Player1", 25, now, now, 4, 1, now, 0, 1, false, 1));
                Placed(50, 30);
                Assert.True(TestHost.Run(() => MapTroop.GetTroopById("s1") != null));
                JumpTo(50, 30);
                var box = Object.FindObjectOfType<UIWorldInfoBox>();
                Assert.Contains("Wolves", box.AdditionalDescriptionLabel.text);

                Tap("Info(Clone)");
                var overview = Object.FindObjectOfType<UIEndgameOverview>();
                Assert.NotNull(overview);
                // The overview must show the same goal level that GameApi holds.
                Assert.Equal(GameApi.Instance.GetEndgameGoalInfo(1).Level, overview.GoalInfo.Level);
                Assert.True(Shows("FullStateLabel: Held by your alliance") && Shows("ProgressLabel: Held for"));
                // Level2 opens the level detail view, from which the stationed troops list is
                // opened.
                Tap("Level2");
                Assert.True(TestHost.Run(() => global::Start.Player.Find("EndgameLevelDetailView") != null));
                Tap("ButtonStationedTroops");
                Assert.True(TestHost.Run(() => global::Start.Player.Find("StationedTroop(Clone)") != null));
                Assert.Equal("Stationed units: 25", Object.FindObjectOfType<UIEndgameTroopsList>().LabelSum.text);
            }
        }

        [Fact]
        public void ClickingATileWithAnEnemyCampShowsTheCampsOwner()
        {
            using (var host = Start())
            {
                long now = GameApi.Instance.GetServerTime();
                // An enemy troop t9 owned by Raider at tile (12,22); the test waits until the map
                // treats it as idling there.
                host.Server.Push(MapEvent("AddTroops", "0,0", "t9", 40, 60, 12, 22, 9, 0, "Raider", 40, now, now, 3, 1, now, 0, 1, false, 1));
                Assert.True(TestHost.Run(() => WorldMapTroops.GetIdlingTroopOnCoord(12, 22) != null));
                var camera = WorldMap.Instance.WorldMapCamera;
                // The click is simulated by pointing the mouse a quarter unit below the tile's
                // position in world space, then releasing the left button.
                Input.mousePosition = camera.WorldToScreenPoint(ClickableTile.GetActiveTile(12, 22).transform.position + new Vector3(0, -0.25f));
                Input.Release(KeyCode.Mouse0);
                Assert.True(TestHost.Run(() => Sent("getTroopsInfo") != null));
                Assert.Same(ClickableTile.GetActiveTile(12, 22), UIWorldMapHandler.SelectedTile);
                Assert.Equal("t9", (string)Sent("getTroopsInfo")["Params"]["troopsId"]);
                // Its values must yield the owner name Raider, an "Enemy camp" title, "Respect:
                // 777" and an Attack button.
                host.Server.Push(Event("TroopsInfo", new { Id = "t9", Values = new object[] { 9, "Raider", 0, null, 777, "CAMPING", 0, 0, 1, 1 } }));
                var box = Object.FindObjectOfType<UIWorldInfoBox>();
                Assert.True(TestHost.Run(() => box.LabelSubTitle.text == "Raider"));
                Assert.Equal("Enemy camp", box.LabelTitle.text);
                Assert.Contains("Respect: 777", box.AdditionalDescriptionLabel.text);
                Assert.NotNull(global::Start.Player.Find("Attack(Clone)"));
            }
        }

        [Fact]
        public void AreasOfARemoteWorldAreSubscribedOnlyOnceItIsVisible()
        {
            using (var host = Start())
            {
                // At (760,20) the subscription includes area 23,0 but not 24,0, and (800,20)
                // belongs to no world (0).
                JumpTo(760, 20);
                Assert.True(TestHost.Run(() => Sent("subscribeAreas")["Params"]["areas"].ToObject<string[]>().Contains("23,0")));
                Assert.DoesNotContain("24,0", Sent("subscribeAreas")["Params"]["areas"].ToObject<string[]>());
                Assert.Equal(0, GameApi.Instance.WorldIdForCoordinates(800, 20));

                // The number of subscriptions so far, so the wait below detects a new one.
                int count = host.Server.Received("subscribeAreas").Length;
                // Announcing remote world 2 with area 1,0 must trigger a new subscription that
                // includes 24,0 and map (800,20) to world 2.
                host.Server.Push(Event("RemoteWorldsUpdated", new { Worlds = new[] { new { Id = 2, Name = "Second", Areas = new[] { "1,0" }, VisibleStart = 0, VisibleEnd = 0, AccessibleStart = 0, AccessibleEnd = 0 } } }));
                Assert.True(TestHost.Run(() => host.Server.Received("subscribeAreas").Length > count));
                Assert.Contains("24,0", Sent("subscribeAreas")["Params"]["areas"].ToObject<string[]>());
                Assert.Equal(2, GameApi.Instance.WorldIdForCoordinates(800, 20));
                // From (767,20) a border label naming world Second must appear.
                JumpTo(767, 20);
                Assert.True(TestHost.Run(() => Object.FindObjectsOfType<UIWorldBorderLabel>().Any(border => border.Label.text == "Second")));
            }
        }

        [Fact]
        public void AShieldedCityCannotBeAttackedAndAttackingEndsTheOwnShield()
        {
            using (var host = Start())
            {
                long now = GameApi.Instance.GetServerTime();
                Own(host, new { Id = 101, Type = "hq", Level = 1, Slot = 1 }, new { Id = 102, Type = "vehicle_troops", Level = 1, Slot = 53 });
                host.Server.Push(Event("UnitChange", new { UserId = 1, Key = "melee_1", NewValue = 50, OldValue = 0 }));
                // A city whose shield value lies an hour ahead; attacking it must show the shield
                // message and not open the march view.
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 0, "Shielded", 3, 0, now + 3600000, false, 1));
                host.Server.Push(MapEvent("AddCity", "0,0", 14, 22, 8, 0, "Open", 3, 0, 0, false, 1));
                Placed(14, 22);
                JumpTo(12, 22);
                Tap("Attack(Clone)");
                Assert.True(Shows("The target is protected by a shield."));
                Assert.Null(global::Start.Player.Find("PrepareMarchView"));

                // Gives the player a shield of their own; attacking the open city then needs the
                // extra ButtonConfirm, and the dispatch must carry shieldLossOk true.
                host.Server.Push(Event("ShieldUpdated", new { Shield = now + 3600000, Holiday = false }));
                Assert.True(TestHost.Run(() => GameApi.Instance.IsShielded));
                JumpTo(14, 22);
                Tap("Attack(Clone)", "ButtonConfirm", "Vehicle1");
                Enter("ButtonAmountUnit", 10);
                Tap("ButtonSendMarch");
                Assert.True(TestHost.Run(() => Sent("dispatchTroops") != null));
                Assert.True((bool)Sent("dispatchTroops")["Params"]["shieldLossOk"]);
            }
        }

        [Fact]
        public void WithoutRoomForAnotherOperationNoVehicleCanBeChosen()
        {
            using (var host = Start())
            {
                // Only the vehicle is owned here, with no hq as in the harvesting test; choosing
                // it must show the operations limit instead of the march view.
                Own(host, new { Id = 102, Type = "vehicle_speed", Level = 1, Slot = 53 });
                host.Server.Push(MapEvent("AddResource", "0,0", 14, 22, 0, 1, 3, 5000, 0, 0));
                Placed(14, 22);
                JumpTo(14, 22);
                Tap("Camp(Clone)", "Vehicle1");
                Assert.True(Shows("You have reached the limit of operations running at once."));
                Assert.Null(global::Start.Player.Find("StartMarchView"));
            }
        }

        [Fact]
        public void ReinforcementsForAnAllianceMemberGoWithoutTheHero()
        {
            using (var host = Start())
            {
                Own(host, new { Id = 101, Type = "hq", Level = 1, Slot = 1 }, new { Id = 102, Type = "vehicle_troops", Level = 1, Slot = 53 });
                host.Server.Push(Event("UnitChange", new { UserId = 1, Key = "melee_1", NewValue = 50, OldValue = 0 }));
                host.Server.Push(Event("AllianceJoined", new { Id = 3, Name = "Wolves", Role = 0 }));
                // The hero is marked as dispatched before the march, and the dispatch below must
                // not include one.
                host.Server.Push(Event("HeroDispatched", new { NewValue = "troops-1" }));
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 3, "Friend", 3, 0, 0, false, 1));
                Placed(12, 22);
                JumpTo(12, 22);
                // The friend's PlayerInfo reports GuestCapacity 15, which the info box caches.
                host.Server.Push("{\"Type\":\"EVENT\",\"Key\":\"PlayerInfo\",\"Data\":{\"Id\":7,\"AllianceId\":3,\"Name\":\"Friend\",\"AllianceName\":\"Wolves\",\"Power\":10,\"GuestCapacity\":15,\"GuestCapacityMax\":40,\"WorldId\":1}}");
                Assert.True(TestHost.Run(() => UIWorldInfoBox.CachedPlayerHelpCapacity.HelpCapacity == 15));
                Assert.True(TestHost.Run(() => GameApi.Instance.HeroDispatched));
                // ButtonQueueAll asks for all units, yet the dispatch carries only 15 of the 50,
                // the friend's reported guest capacity.
                Tap("Camp(Clone)", "ButtonSend", "Vehicle1", "ButtonQueueAll");
                Assert.True(UnityEngine.Object.FindObjectOfType<UIStartMarch>().ActivateOnReinforce.activeSelf);
                EngineLoop.Run(3);
                Tap("ButtonSendMarch");
                Assert.True(TestHost.Run(() => Sent("dispatchTroops") != null));
                var dispatch = Sent("dispatchTroops")["Params"];
                Assert.Equal(15, (int)dispatch["troops"]["melee_1"]);
                Assert.Null(dispatch["hero"]);
            }
        }

        [Fact]
        public void ATileIsSharedWithTheAllianceOnlyFromInsideOne()
        {
            using (var host = Start())
            {
                host.Server.Push(MapEvent("AddResource", "0,0", 14, 22, 0, 1, 3, 5000, 0, 0));
                Placed(14, 22);
                JumpTo(14, 22);
                // Sharing from the bookmark dialog outside an alliance must show a message and
                // send nothing.
                Tap("Bookmark(Clone)", "ButtonShare");
                Assert.True(Shows("Join an alliance to share positions."));
                Assert.Null(Sent("postLocation"));

                host.Server.Push(Event("AllianceJoined", new { Id = 3, Name = "Wolves", Role = 0 }));
                Assert.True(TestHost.Run(() => GameApi.Instance.IsInAlliance));
                // The dialog stays open, so the same share button is tapped again after joining.
                Tap("ButtonShare");
                Assert.True(TestHost.Run(() => Sent("postLocation") != null));
                Assert.Equal("alliance", (string)Sent("postLocation")["Params"]["channelName"]);
                // The shared data text must contain the tile's x.
                Assert.Contains("14", (string)Sent("postLocation")["Params"]["data"]);
            }
        }

        [Fact]
        public void TransfersAndResourceSendingReportTheServersRefusal()
        {
            using (var host = Start())
            {
                Own(host, new { Id = 101, Type = "hq", Level = 1, Slot = 1 });
                // Cooldown lies two hours (7,200,000 ms) past the server time, so opening the
                // transfer view must show the "not possible yet" message instead of the view.
                host.Server.PushOnRequest("getWorldInfo", Event("WorldInfo", new { Worlds = new object[0], Cooldown = GameApi.Instance.GetServerTime() + 7200000 }));
                UIViewManager.Instance.ShowWorldTransferView();
                Assert.True(Shows("Transfer not possible yet"));
                Assert.True(TestHost.Run(() => global::Start.Player.Find("WorldTransferView") == null));
                Tap("ButtonOkay");

                host.Server.Push(Event("AllianceJoined", new { Id = 3, Name = "Wolves", Role = 0 }));
                host.Server.Push(MapEvent("AddCity", "0,0", 12, 22, 7, 3, "Friend", 3, 0, 0, false, 1));
                // The transfer info request gets an API error reply; the client must show the
                // denial and not open the send view.
                host.Server.PushOnRequest("getResourceTransferInfo", "{\"Type\":\"API\",\"Key\":\"target_denied\",\"error\":\"target_denied\"}");
                Placed(12, 22);
                JumpTo(12, 22);
                Tap("SendResourcesDirect(Clone)");
                Assert.True(Shows("The resource transfer was denied."));
                Assert.Null(global::Start.Player.Find("SendResourcesView"));
            }
        }

        [Fact]
        public void AJunkyardShowsItsFillAndIsListedBesideTheBookmarks()
        {
            using (var host = Start())
            {
                // One TYPE_2 junkyard at level 2 at (20,30) with Radius 5; Data is an array here.
                host.Server.Push(Event("Junkyards", new[] { new { Id = 9, Type = "TYPE_2", Level = 2, X = 20, Y = 30, Radius = 5 } }));
                // The last two values, 3 and 12, are what the info shows as its fill, "3 / 12".
                host.Server.Push(MapEvent("AddResource", "0,0", 20, 30, 5, 1, 2, 800, 3, 12));
                Placed(20, 30);
                JumpTo(20, 30);
                Tap("Info(Clone)");
                var info = Object.FindObjectOfType<UIJunkyardInfo>();
                Assert.Equal("Wood junkyard, level 2", info.TitleLabel.text);
                Assert.Equal("3 / 12", info.BarLabel.text);
                Tap("ButtonClose");

                // A field at (22,31) lies 2 and 1 tiles from the junkyard, inside its Radius of 5;
                // its info box must show the trail element.
                host.Server.Push(MapEvent("AddResource", "0,0", 22, 31, 0, 1, 3, 5000, 0, 0));
                Placed(22, 31);
                JumpTo(22, 31);
                Assert.True(Object.FindObjectOfType<UIWorldInfoBox>().TrailPrefab.activeSelf);

                // A level update for junkyard 9 must change the stored level and the title shown
                // in the junkyard list.
                host.Server.Push(Event("JunkyardLevelUpdated", new { Id = 9, Level = 3 }));
                Assert.True(TestHost.Run(() => GameApi.Instance.Junkyards[0].Level == 3));
                Tap("ButtonBookmarkList", "ButtonJunkyards");
                Assert.True(TestHost.Run(() => global::Start.Player.Find("BookmarkEntry(Clone)") != null));
                Assert.Equal("Wood junkyard, level 3", global::Start.Player.Find("BookmarkEntry(Clone)").GetComponent<UIBookmarkEntry>().TitleLabel.text);
            }
        }
    }
}
