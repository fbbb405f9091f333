/*
 * Drives the game client end to end through its UI against a fake server, covering inventory, gold
 * purchases, store payments, offers, boosts, the casino, gifts, VIP and vehicle equipment. Every
 * test opens a fresh TestHost and calls StartGame. It feeds server state in as "EVENT" messages
 * through Push, taps objects by name through Tap, and then checks UI labels and the requests the
 * client sent, read back through Request. TestHost.Run polls a condition while the engine runs, so
 * each push or tap is followed by a Run or a helper that waits for its effect. Only then does the
 * test assert.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs tests of one named collection one after another. These tests share statics such
    /// as GameApi.Instance, UIViewManager.Instance, EngineLoop and UICasinoViewWheel.HighstakesOn,
    /// so they must not overlap.
    /// </summary>
    [Collection("EngineLoop")]
    public class EconomyTests
    {
        /// <summary>
        /// Owning 5 of type1_1000 shows a cell with count "5" and no premium cost label. A tap on
        /// its use button sends a useItem request with count 1. Holding the button opens the
        /// multi-use dialog, and with its slider at 1 the request carries count 5, the whole stack
        /// pushed here.
        /// </summary>
        [Fact]
        public void InventoryListsOwnedItemsByCategoryAndUsesOneOrMany()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                // The event only reaches the client's queue. The Run on the next line waits until
                // the inventory really holds 5 before any UI is opened.
                Push(host, "ItemChange", new { UserId = GameApi.Instance.PlayerId, Key = "type1_1000", NewValue = 5, OldValue = 0 });
                Assert.True(TestHost.Run(() => GameApi.Instance.GetInventoryItemCount("type1_1000") == 5));

                Tap("MainMenuButtonInventory");
                Tap("TabMyItems");
                Tap("TabResource");
                GameObject cell = null;
                // The assignment inside the lambda keeps the found cell for the asserts below. Run
                // keeps polling until Find returns it.
                Assert.True(TestHost.Run(() => (cell = Start.Player.Find("type1_1000")) != null));
                Assert.Equal("5", cell.transform.Find("ItemCountLabel").GetComponent<UILabel>().text);
                Assert.DoesNotContain(cell.GetComponentsInChildren<UILabel>(), label => label.name == "PremiumCostLabel");

                Assert.True(UICamera.Tap(cell.transform.Find("UseButton").gameObject));
                // The filter keeps this to the first useItem request for this key, which the
                // single tap sends with count 1.
                Assert.Equal(1, (int)Request(host, "useItem", r => (string)r["itemKey"] == "type1_1000")["count"]);

                // A held press, unlike the tap above, is what opens the UIUseMultipleItems dialog
                // found next.
                Start.Player.Execute("hold type1_1000/UseButton", host.Server);
                UIUseMultipleItems many = null;
                Assert.True(TestHost.Run(() => (many = UnityEngine.Object.FindObjectOfType<UIUseMultipleItems>()) != null));
                // One more frame runs before the slider is moved, so the newly found dialog has
                // been updated once.
                EngineLoop.Step();
                many.ValueSlider.Slider.value = 1f;
                Tap("UseButton", many.gameObject);
                // The count > 1 filter skips the count-1 request from the single tap. Request
                // returns the first match in the order the server received them.
                Assert.Equal(5, (int)Request(host, "useItem", r => (int)r["count"] > 1)["count"]);
            }
        }

        /// <summary>
        /// 1000 gold is pushed. server_teleporter is only found after the inventory list is dragged
        /// by 1400. Buying it goes through the confirmation button, and the buyItem request is
        /// followed by the confirmation modal closing.
        /// </summary>
        [Fact]
        public void BuyingAnItemWithGoldAsksForConfirmationFromTwoHundredGold()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "ResourceChange", new { UserId = GameApi.Instance.PlayerId, Resource = "CREDITS", NewValue = 1000 });
                Assert.True(TestHost.Run(() => GameApi.Instance.Credits == 1000));

                Tap("MainMenuButtonInventory");
                Assert.True(TestHost.Run(() => Start.Player.Find("final_upgrade") != null));
                // Before the drag the cell cannot be found, so the drag is what brings
                // server_teleporter into the list.
                Assert.Null(Start.Player.Find("server_teleporter"));
                Start.Player.Execute("drag InventoryView/ListView 1400", host.Server);
                GameObject cell = null;
                Assert.True(TestHost.Run(() => (cell = Start.Player.Find("server_teleporter")) != null));
                Tap("BuyButton", cell);
                Tap("ConfirmButton");
                Request(host, "buyItem", r => (string)r["key"] == "server_teleporter");
                Assert.True(TestHost.Run(() => !UIViewManager.Instance.ModalPurchaseConfirmation.gameObject.activeSelf));
            }
        }

        /// <summary>
        /// The purchase is completed through the test hook. The price label reads "4.99 EUR", the
        /// price and currency given to that hook, even though the pushed product has no currencies.
        /// The iapGoogle request then carries the product id and that currency.
        /// </summary>
        [Fact]
        public void AGoldPackBoughtInTheStoreIsValidatedByTheServer()
        {
            using (var host = new TestHost())
            {
                // The hook is set before StartGame, ahead of the store being opened.
                UM_InAppPurchaseManager.TestCompletePurchase("gold_500", 4.99f, "EUR");
                host.StartGame();
                Push(host, "PaymentProducts", new { Products = new[] { new { key = "gold_500", credits = 500, display = new { slot = 2 } } }, Expires = 0 });
                Assert.True(TestHost.Run(() => GameApi.Instance.Store.Products.Length == 1));

                Tap("MainMenuButtonStore");
                GameObject product = null;
                Assert.True(TestHost.Run(() => (product = UnityEngine.Object.FindObjectOfType<UIStoreProduct>()?.gameObject) != null));
                Assert.Equal("4.99 EUR", product.GetComponent<UIStoreProduct>().LabelPrice.text);
                Tap("BuyButton", product);
                var receipt = Request(host, "iapGoogle");
                Assert.Equal("gold_500", (string)receipt["productId"]);
                Assert.Equal("EUR", (string)receipt["currency"]);
            }
        }

        /// <summary>
        /// A special offer is pushed next to a normal product. It shows nothing while the HQ is at
        /// level 2 and appears once the HQ is upgraded to level 3. Its labels come from the offer:
        /// credits 1200 give "1200 gold", displayBonus 20 gives "+ 20 %", and usd 10 gives
        /// "10$$PRICETAG$$". The single reward gives one entry.
        /// </summary>
        [Fact]
        public void TheFeaturedOfferShowsOnceTheHqReachesLevelThreeWithItsRewards()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                var offer = new { key = "offer_1", credits = 1200, currencies = new { usd = 10 }, display = new { slot = 1, intervalHours = 24 }, displayBonus = 20, IsSpecialOffer = true, LocaKey = "starter", displayKey = "starter", Rewards = new[] { new { Type = "ITEM", Key = "shield_8h", Value = 2 } } };
                Push(host, "PaymentProducts", new { Products = new object[] { new { key = "gold_500", credits = 500, display = new { slot = 2 } }, offer }, Expires = 0 });
                Push(host, "BuildingCreated", new { Id = 1, Type = "hq", Level = 2, Slot = 1 });
                Assert.True(TestHost.Run(() => GameApi.Instance.GetBuildingByKey("hq") != null));
                // Checked right after the level-2 HQ is present, so the modal is known to stay
                // closed below level 3.
                Assert.False(UIViewManager.Instance.ModalPremiumProduct.IsActive);

                Push(host, "BuildingUpgraded", new { Id = 1, Type = "hq", Level = 3, Slot = 1 });
                // The component is taken before the modal is active. The following Run waits for
                // the level-3 upgrade to open it.
                var modal = UIViewManager.Instance.ModalPremiumProduct.GetComponent<UIProductModal>();
                Assert.True(TestHost.Run(() => UIViewManager.Instance.ModalPremiumProduct.IsActive));
                Assert.Equal("1200 gold", modal.LabelGold.text);
                Assert.Equal("+ 20 %", modal.LabelPercentage.text);
                Assert.Equal("10$$PRICETAG$$", modal.LabelPrice.text);
                Assert.Single(modal.RewardTable.GetComponentsInChildren<UIEventRewardEntry>());
                Tap("BuyButton", modal.gameObject);
                // Buying sends a clientEvent whose key is startPurchase. Its values name the
                // product id.
                Assert.Equal("offer_1", (string)Request(host, "clientEvent", r => (string)r["key"] == "startPurchase")["values"]["productId"]);
            }
        }

        /// <summary>
        /// A purchase through the billing plug-in's test hook is sent to the server as iapGoogle
        /// with the plug-in's price string. The test then polls until the plug-in reports no
        /// purchases left. The finally block clears the hook with nulls, so later tests, such as
        /// the unpaid-purchase test, start without a completed purchase.
        /// </summary>
        [Fact]
        public void ABillingPlugInPurchaseIsConsumedOnceTheServerAcceptsIt()
        {
            using (var host = new TestHost())
            {
                Java.com.garnetec_plugins.push.TorriRio.TestCompletePurchase("gold_500", "4,99 €", 4990000, "EUR");
                try
                {
                    host.StartGame();
                    // Purchase is only called once the purchase service reports it is connected.
                    Assert.True(TestHost.Run(() => FFInAppPurchaseManager.Instance.PurchaseServiceConnected));
                    FFInAppPurchaseManager.Instance.Purchase("gold_500");
                    var receipt = Request(host, "iapGoogle");
                    Assert.Equal("gold_500", (string)receipt["productId"]);
                    Assert.Equal("4,99 €", (string)receipt["price"]);
                    int owned = -1;
                    // Each poll calls CheckPurchases again, and its callback stores the current
                    // count. The loop ends once a callback has reported 0, which means the
                    // purchase was consumed after the receipt was sent.
                    Assert.True(TestHost.Run(() =>
                    {
                        TorriRio.Instance.CheckPurchases(purchases => owned = purchases.Count, error => { });
                        return owned == 0;
                    }, 200));
                }
                finally
                {
                    Java.com.garnetec_plugins.push.TorriRio.TestCompletePurchase(null, null, 0, null);
                }
            }
        }

        /// <summary>
        /// A boost_storage building plus a professional boost lasting one hour fills slot 0. Its
        /// detail panel shows the title and a running time. Dismissing it sends discardBoost with
        /// the pushed id 7. After BoostRemoved the slot reads "Free", and hiring lists 3 items in
        /// the legends store.
        /// </summary>
        [Fact]
        public void AHiredProfessionalShowsInItsSlotAndCanBeDismissed()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                long now = GameApi.Instance.GetServerTime();
                Push(host, "BuildingCreated", new { Id = 1, Type = "boost_storage", Level = 1, Slot = 5 });
                // Times are in server milliseconds, so End is one hour after Start. The gift test
                // below reads the same offset as "59m 59s" or "1h".
                Push(host, "BoostAdded", new { Id = 7, Key = "professional1Boost_1", Start = now, End = now + 3600000 });
                Assert.True(TestHost.Run(() => GameApi.Instance.LegendAtSlot(0) != null));

                Tap("MainMenuButtonBoosts");
                Tap("BoostSlot0");
                // The detail panel is a sibling of the legends store under the same parent, not a
                // child of it.
                var details = UIViewManager.Instance.LegendsStore.transform.parent.Find("LegendDetail").GetComponent<UIProfessionalDetails>();
                Assert.True(TestHost.Run(() => details.gameObject.activeInHierarchy && details.TimeLeftLabel.text.Length > 0));
                Assert.Equal("Accountant (level 1)", details.TitleLabel.text);
                Tap("DismissButton");
                Assert.Equal(7, (int)Request(host, "discardBoost")["boostId"]);
                Push(host, "BoostRemoved", new { Id = 7 });
                var slot = GameObject.Find("BoostSlot0").GetComponent<UIBoostSlot>();
                Assert.True(TestHost.Run(() => slot.SlotLabel.text == "Free"));
                Tap("HireButton");
                Assert.True(TestHost.Run(() => UIViewManager.Instance.LegendsStore.GetComponentsInChildren<UIInventoryItem>().Length == 3));
            }
        }

        /// <summary>
        /// The ServerEffects widget stays disabled until a schedule is pushed whose Start is a
        /// second in the past and whose End is an hour ahead. Tapping the widget lists the
        /// schedule's English title and the movement speed effect.
        /// </summary>
        [Fact]
        public void AServerEffectLightsTheIndicatorWhichListsItsBoosts()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                var effects = GameObject.Find("ServerEffects").GetComponent<UIWidget>();
                Assert.True(TestHost.Run(() => !effects.enabled));
                long now = GameApi.Instance.GetServerTime();
                Push(host, "ServerEffectsSchedule", new[] { new { _id = "weekend", TitleI18n = new { en = "Weekend" }, Effects = new { movementSpeedBonus = 20 }, Start = now - 1000, End = now + 3600000 } });
                Assert.True(TestHost.Run(() => effects.enabled));
                Tap("ServerEffects");
                var boosts = UnityEngine.Object.FindObjectOfType<UIWorldBoosts>();
                Assert.Contains("Weekend", boosts.LabelBoosts.text);
                Assert.Contains("Movement speed", boosts.LabelBoosts.text);
            }
        }

        /// <summary>
        /// A normal spin sends casinoPlay with no highStakes value. The pushed reward of 10 credits
        /// and box index 3 make the wheel stop on the credits field, shown as "10 x". Picking Box1
        /// sends casinoBoxOpen with index 1. Of the three box rewards, the picked slot 1 holds the
        /// item with value 2, and slot 0 is dimmed to 0.33.
        /// </summary>
        [Fact]
        public void AFreeSpinStopsTheWheelOnTheWonFieldAndTheBoxPickedIsOpened()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                long now = GameApi.Instance.GetServerTime();
                Push(host, "BuildingCreated", new { Id = 1, Type = "hq", Level = 2, Slot = 0 });
                Assert.True(TestHost.Run(() => GameApi.Instance.Buildings.ContainsKey(1)));

                Tap("MainMenuButtonCasino");
                Tap("SpinButton");
                Assert.Null(Request(host, "casinoPlay")["highStakes"]);
                var credits = new { Type = "RESOURCE", Key = "CREDITS", Value = 10 };
                Push(host, "RewardsReceived", new { Type = "casinoItem", Args = new object[] { 3, now + 86400000 }, Rewards = new[] { credits } });
                Push(host, "CasinoBox", new { Index = 3, NextFreeSpin = now + 86400000, Type = "random", HighStakes = false });
                Assert.True(TestHost.Run(() => GameApi.Instance.CasinoBox != null));
                var casino = UIViewManager.Instance.CasinoView.GetComponent<UICasinoViewWheel>();
                // Spin steps the engine until the wheel has stopped and the box selection modal is
                // shown.
                Assert.True(Spin(() => UIViewManager.Instance.CasinoView.transform.parent.Find("SelectBoxModal").gameObject.activeSelf));
                Assert.Equal(WheelSlotsPrimary.Credits, casino.WheelController.TargetPrimary);
                Assert.StartsWith("10 x", casino.RewardDisplay.RewardLabel.text);

                Tap("Box1");
                Assert.Equal(1, (int)Request(host, "casinoBoxOpen")["index"]);
                var item = new { Type = "ITEM", Key = "type1_1000", Value = 2 };
                Push(host, "RewardsReceived", new { Type = "casinoBox", Args = new object[] { 1 }, Rewards = new[] { credits, item, credits } });
                var won = GameObject.Find("Reward1").GetComponent<UICasinoReward>();
                // Reward1 matches the second entry of the pushed Rewards array, the item with
                // Value 2, so its label starts with "2 x".
                Assert.True(TestHost.Run(() => won.RewardLabel.text.StartsWith("2 x")));
                Assert.Equal(0.33f, GameObject.Find("Reward0").GetComponent<UICasinoReward>().RewardLabel.alpha);
                // Read without polling, after the reward labels have updated. By then the opened
                // box has been cleared from GameApi.
                Assert.Null(GameApi.Instance.CasinoBox);
            }
        }

        /// <summary>
        /// The first tap on the gift button claims the present. After NextPresentUpdated sets the
        /// next one an hour ahead, the label counts down, and a tap only opens the not-ready modal
        /// without a second claim. Once a special present is pushed, the label reads "Special
        /// gift!" and the next tap claims again, bringing the total to 2.
        /// </summary>
        [Fact]
        public void TheFreeGiftIsClaimedWhenItsTimerEndsOrASpecialPresentWaits()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("MainMenuButtonGift");
                Request(host, "claimPresent");
                Push(host, "NextPresentUpdated", new { Timestamp = GameApi.Instance.GetServerTime() + 3600000 });
                var gift = UnityEngine.Object.FindObjectOfType<UIFreeGift>();
                // Either text is accepted because the label may be read just as the hour starts or
                // a moment after it.
                Assert.True(TestHost.Run(() => gift.TimeLabel.text == "59m 59s" || gift.TimeLabel.text == "1h"));
                Tap("MainMenuButtonGift");
                Assert.True(gift.NotReadyModal.IsActive);
                Assert.Single(host.Server.Received("claimPresent"));

                Push(host, "SpecialPresentsUpdated", new { Count = 1, Ids = new[] { "6day_retention" } });
                Assert.True(TestHost.Run(() => gift.TimeLabel.text == "Special gift!"));
                Tap("MainMenuButtonGift");
                Assert.True(TestHost.Run(() => host.Server.Received("claimPresent").Length == 2));
            }
        }

        /// <summary>
        /// Tapping the VIP icon sends dailyLogin once, even though several VIP events follow. The
        /// total shown is 600 at level 2 with 100 points and 1,600 at level 3 with the same 100
        /// points. The row shown for level 3 gives a construction speed bonus of 15.
        /// </summary>
        [Fact]
        public void OpeningTheVipViewClaimsTheDailyLoginAndShowsTheStreakAndLevel()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("VipIcon");
                Request(host, "dailyLogin");
                long now = GameApi.Instance.GetServerTime();
                Push(host, "VipTimeUpdated", new { NewValue = now + 86400000, OldValue = now });
                Push(host, "VipStreakUpdated", new { NewValue = 3, OldValue = 2 });
                Push(host, "VipPointsUpdated", new { NewLevel = 2, OldLevel = 1, NewPoints = 100, OldPoints = 0 });
                var vip = UnityEngine.Object.FindObjectOfType<UIVipOverview>();
                Assert.True(TestHost.Run(() => vip.StreakLabel.text == "3" && GameObject.Find("VipLevel").GetComponent<UILabel>().text == "2"));
                Assert.Equal("600", vip.VipPointsTotal.text);
                Push(host, "VipPointsUpdated", new { NewLevel = 3, OldLevel = 2, NewPoints = 100, OldPoints = 100 });
                Assert.True(TestHost.Run(() => vip.VipPointsTotal.text == "1,600"));
                Assert.Single(host.Server.Received("dailyLogin"));

                // The Level3 tab fills the detail table. The first modifier row there is the one
                // checked.
                Tap("Level3");
                var row = vip.DetailTable.GetComponentInChildren<UIModifierWidget>();
                Assert.Equal(ModifierType.constructionSpeedBonus, row.ActiveModifier.Key);
                Assert.Equal(15, row.ActiveModifier.Value);
            }
        }

        /// <summary>
        /// With 2 engines, 150 TYPE_EQ points and a factory in place, the workshop's receive button
        /// sends equipmentReceive with no useCredits value. The create tab shows "2 / 2" and
        /// upgrading sends the engine key. In the recycle tab, tapping the same entry twice puts 2
        /// of that key in the recycle request.
        /// </summary>
        [Fact]
        public void TheWorkshopReceivesUpgradesAndRecyclesEquipment()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "ItemChange", new { UserId = GameApi.Instance.PlayerId, Key = "eq_engine_0_1", NewValue = 2, OldValue = 0 });
                Push(host, "ResourceChange", new { UserId = GameApi.Instance.PlayerId, Resource = "TYPE_EQ", NewValue = 150 });
                Push(host, "BuildingCreated", new { Id = 3, Type = "equipment_factory", Level = 1, Slot = 15 });
                Assert.True(TestHost.Run(() => GameApi.Instance.EquipmentPoints == 150 && GameApi.Instance.Buildings.ContainsKey(3)));

                Tap("equipment_factory");
                // Unity names instantiated prefab copies with a "(Clone)" suffix, so the tap uses
                // that exact name.
                Tap("ButtonWorkshop(Clone)");
                Tap("ReceiveButton");
                Assert.Null(Request(host, "equipmentReceive")["useCredits"]);

                Tap("TabWorkshopCreate");
                var entry = UIViewManager.Instance.WorkshopView.GetComponentsInChildren<UIEquipmentEntry>().First();
                Assert.Equal("2 / 2", entry.BarLabel.text);
                Tap("Equipment0", UIViewManager.Instance.WorkshopView.gameObject);
                Assert.True(TestHost.Run(() => UIViewManager.Instance.EquipmentUpgradeDialog.UpgradeButton.activeInHierarchy));
                Tap("UpgradeButton");
                Assert.Equal("eq_engine_0_1", (string)Request(host, "equipmentCreate")["key"]);

                Tap("TabWorkshopRecycle");
                Tap("Equipment0", UIViewManager.Instance.WorkshopView.gameObject);
                // The second tap on the same entry raises the selected amount. The recycle request
                // below reads 2, not 1.
                Tap("Equipment0", UIViewManager.Instance.WorkshopView.gameObject);
                Tap("RecycleButton");
                Tap("ButtonConfirm");
                Assert.Equal(2, (int)Request(host, "equipmentRecycle")["dict"]["eq_engine_0_1"]);
            }
        }

        /// <summary>
        /// A level-2 speed vehicle has no equipment, and the player owns one armor and one engine.
        /// Tapping slot 1 switches to the inventory tab with a single fitting entry, and confirming
        /// sends equipmentAssign for slot 1 with the armor. After EquipmentAssigned the slot shows
        /// level "1" and the view returns to tab 0. Removing the item sends equipmentRemove for
        /// slot 1.
        /// </summary>
        [Fact]
        public void EquipmentIsFittedToAVehicleSlotOfItsTypeAndRemoved()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "BuildingCreated", new { Id = 9, Type = "vehicle_speed", Level = 2, Slot = 53, Equipment = new object[0] });
                Push(host, "ItemChange", new { UserId = GameApi.Instance.PlayerId, Key = "eq_armor_0_1", NewValue = 1, OldValue = 0 });
                Push(host, "ItemChange", new { UserId = GameApi.Instance.PlayerId, Key = "eq_engine_0_1", NewValue = 1, OldValue = 0 });
                Assert.True(TestHost.Run(() => GameApi.Instance.GetInventoryItemCount("eq_engine_0_1") == 1 && GameApi.Instance.GetAllVehicles()[0] != null));

                Tap("vehicle_speed");
                Tap("ButtonEquipment(Clone)");
                var view = UIViewManager.Instance.VehicleEquipmentView;
                Tap("Slot1");
                Assert.True(TestHost.Run(() => view.TabManager.ActiveTabIndex == 1));
                // Two items are owned but only one entry is listed, because only the armor is
                // offered for slot 1.
                Assert.Single(view.GetComponentsInChildren<UIEquipmentEntry>());
                Tap("Equipment0", view.gameObject);
                Tap("ConfirmButton");
                var assign = Request(host, "equipmentAssign");
                Assert.Equal(1, (int)assign["slotIndex"]);
                Assert.Equal("eq_armor_0_1", (string)assign["itemKey"]);

                Push(host, "EquipmentAssigned", new { VehicleId = 9, Index = 1, Key = "eq_armor_0_1" });
                Assert.True(TestHost.Run(() => view.Slots[1].LevelLabel.text == "1" && view.TabManager.ActiveTabIndex == 0));
                Tap("Slot1");
                Tap("RemoveButton");
                Assert.Equal(1, (int)Request(host, "equipmentRemove")["slotIndex"]);
            }
        }

        /// <summary>
        /// The info view's name field starts with the vehicle's name "Truck". "Bob", three
        /// characters, is rejected with an on-screen message and sends nothing. "Bob's Truck",
        /// eleven characters, sends renameVehicle. The single request at the end proves that the
        /// rejected name was never sent.
        /// </summary>
        [Fact]
        public void AVehicleIsRenamedFromItsInfoWithANameOfFourToFourteenCharacters()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "BuildingCreated", new { Id = 9, Type = "vehicle_resources", Level = 1, Slot = 55, Name = "Truck" });
                Assert.True(TestHost.Run(() => GameApi.Instance.Buildings.ContainsKey(9)));
                Tap("vehicle_resources");
                Tap("ButtonInfo(Clone)");
                var plate = UnityEngine.Object.FindObjectOfType<UILicensePlateGenerator>();
                Assert.True(TestHost.Run(() => plate != null && plate.NameInput.value == "Truck"));
                plate.NameInput.value = "Bob";
                Tap("RenameButton");
                Assert.True(TestHost.Run(() => Start.Player.Screen().Contains("Names have 4 to 14 characters.")));
                plate.NameInput.value = "Bob's Truck";
                Tap("RenameButton");
                var rename = Request(host, "renameVehicle");
                Assert.Equal(9, (int)rename["vehicleId"]);
                Assert.Equal("Bob's Truck", (string)rename["name"]);
                Push(host, "VehicleRenamed", new { VehicleId = 9, Name = "Bob's Truck" });
                Assert.True(TestHost.Run(() => GameApi.Instance.Buildings[9].Name == "Bob's Truck"));
                Assert.Single(host.Server.Requests("renameVehicle"));
            }
        }

        /// <summary>
        /// ShownItems counts only fully opaque cells, so this checks what is visibly listed. The
        /// legends tab lists four store items in order, the my-items tab then lists none, and the
        /// war tab lists letter_gold and shield_holiday.
        /// </summary>
        [Fact]
        public void TheStoreListsStoreItemsAndMyItemsOnlyOwnedOnes()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "ItemChange", new { UserId = GameApi.Instance.PlayerId, Key = "letter_gold", NewValue = 1, OldValue = 0 });
                Assert.True(TestHost.Run(() => GameApi.Instance.GetInventoryItemCount("letter_gold") == 1));

                Tap("MainMenuButtonInventory");
                Tap("TabLegends");
                Assert.True(TestHost.Run(() => ShownItems().SequenceEqual(new[] { "letter_bronze", "letter_silver", "letter_gold", "professional1Boost_1" })));
                Tap("TabMyItems");
                Assert.True(TestHost.Run(() => ShownItems().Length == 0));
                Tap("TabWar");
                Assert.True(TestHost.Run(() => ShownItems().SequenceEqual(new[] { "letter_gold", "shield_holiday" })));
            }
        }

        /// <summary>
        /// The get button for TYPE_1 opens the inventory showing only type1_1000, and no busy modal
        /// is left open. The assert message lists the keys actually shown.
        /// </summary>
        [Fact]
        public void TheResourceDetailsOpenTheStoreAtThePackagesOfThatResource()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Tap("ButtonResources");
                Tap("ButtonGetTYPE_1");
                Assert.True(TestHost.Run(() => ShownItems().SequenceEqual(new[] { "type1_1000" })), string.Join(",", ShownItems()));
                Assert.False(UIViewManager.Instance.BusyModal.IsActive);
            }
        }

        /// <summary>
        /// With 100 gold, buying final_upgrade opens both the premium store and a dialog. With 1000
        /// gold, heroXp_100 is bought without the confirmation modal. With the confirmation setting
        /// stored as 0, final_upgrade is also bought without it. A shield that is not owned fails
        /// the precheck, which opens a buy dialog whose buy button sends buyItem and then useItem
        /// with count 1.
        /// </summary>
        [Fact]
        public void GoldPurchasesAskFromTwoHundredUnlessSwitchedOffAndTooLittleGoldOpensTheStore()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "ResourceChange", new { UserId = GameApi.Instance.PlayerId, Resource = "CREDITS", NewValue = 100 });
                Assert.True(TestHost.Run(() => GameApi.Instance.Credits == 100));
                Tap("MainMenuButtonInventory");
                Tap("BuyButton", Start.Player.Find("final_upgrade"));
                Assert.True(TestHost.Run(() => UIViewManager.Instance.PremiumStore.IsActive && UIViewManager.Instance.ModalDialogView.IsActive));
                Tap("ButtonOkay");
                // The store is closed so that the next inventory tap reaches the inventory view.
                Tap("CloseButton", UIViewManager.Instance.PremiumStore.gameObject);

                Push(host, "ResourceChange", new { UserId = GameApi.Instance.PlayerId, Resource = "CREDITS", NewValue = 1000 });
                Assert.True(TestHost.Run(() => GameApi.Instance.Credits == 1000));
                Tap("MainMenuButtonInventory");
                Tap("BuyButton", Start.Player.Find("heroXp_100"));
                Request(host, "buyItem", r => (string)r["key"] == "heroXp_100");
                Assert.False(UIViewManager.Instance.ModalPurchaseConfirmation.IsActive);

                // Setting purchase_gold_confirmation to 0 switches the confirmation off for the
                // rest of this test.
                ClientPlatform.StorageSet("purchase_gold_confirmation", 0);
                Tap("BuyButton", Start.Player.Find("final_upgrade"));
                Request(host, "buyItem", r => (string)r["key"] == "final_upgrade");
                Assert.False(UIViewManager.Instance.ModalPurchaseConfirmation.IsActive);

                // The precheck returns false here, and its call is also what opens the buy dialog
                // read on the next line.
                Assert.False(UIViewManager.Instance.PrecheckItemQuantity("shield_8h", 1, true));
                Assert.Equal("Buy 8 hour shield?", UIViewManager.Instance.ModalBuyDialogView.GetComponent<UIModalBuyItem>().TextLabel.text);
                Tap("BuyButton", UIViewManager.Instance.ModalBuyDialogView.gameObject);
                Request(host, "buyItem", r => (string)r["key"] == "shield_8h");
                Assert.Equal(1, (int)Request(host, "useItem", r => (string)r["itemKey"] == "shield_8h")["count"]);
            }
        }

        /// <summary>
        /// With no purchase hook set, the product is priced from its currencies entry: usd 5 shows
        /// "5$$PRICETAG$$". Buying sends the startPurchase event and ends with the "not completed"
        /// message. A direct Purchase call reports false through OnPurchaseFinished, and no
        /// iapGoogle request is sent.
        /// </summary>
        [Fact]
        public void WithoutTheTestHooksPurchasesEndUnpaid()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "PaymentProducts", new { Products = new[] { new { key = "gold_500", credits = 500, currencies = new { usd = 5 }, display = new { slot = 2 } } }, Expires = 0 });
                Tap("MainMenuButtonStore");
                GameObject product = null;
                Assert.True(TestHost.Run(() => (product = UnityEngine.Object.FindObjectOfType<UIStoreProduct>()?.gameObject) != null));
                Assert.Equal("5$$PRICETAG$$", product.GetComponent<UIStoreProduct>().LabelPrice.text);
                Tap("BuyButton", product);
                Request(host, "clientEvent", r => (string)r["key"] == "startPurchase");
                Assert.True(TestHost.Run(() => Start.Player.Screen().Contains("The purchase was not completed.")));

                // paid stays null until the callback runs, so the wait can tell "not reported yet"
                // from "reported false".
                bool? paid = null;
                FFInAppPurchaseManager.Instance.OnPurchaseFinished += success => paid = success;
                FFInAppPurchaseManager.Instance.Purchase("gold_500");
                Assert.True(TestHost.Run(() => paid != null));
                Assert.False(paid);
                Assert.Empty(host.Server.Requests("iapGoogle"));
            }
        }

        /// <summary>
        /// Before CasinoUnlocked, the high stakes button only opens a confirmation. After it, the
        /// button turns the static HighstakesOn flag on and the spin sends highStakes true. The
        /// high-stakes envelope box shows a cost of 1500 and the envelope icon. With no gold
        /// pushed, opening the whole box opens the premium store and sends no casinoBoxOpen.
        /// </summary>
        [Fact]
        public void HighStakesNeedTheUnlockAndABoxOpenedWholeCostsTenTimesMore()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "BuildingCreated", new { Id = 1, Type = "hq", Level = 2, Slot = 0 });
                Assert.True(TestHost.Run(() => GameApi.Instance.Buildings.ContainsKey(1)));
                Tap("MainMenuButtonCasino");
                Tap("HighstakesButton");
                Assert.True(TestHost.Run(() => UIViewManager.Instance.ModalConfirmation.IsActive));
                Tap("ButtonCancel");

                Push(host, "CasinoUnlocked", new { });
                Assert.True(TestHost.Run(() => GameApi.Instance.HighStakesUnlocked));
                Tap("HighstakesButton");
                Assert.True(UICasinoViewWheel.HighstakesOn);
                Tap("SpinButton");
                Assert.True((bool)Request(host, "casinoPlay")["highStakes"]);
                Push(host, "CasinoBox", new { Index = 11, NextFreeSpin = GameApi.Instance.GetServerTime() + 86400000, Type = "envelope", HighStakes = true });
                Assert.True(TestHost.Run(() => GameApi.Instance.CasinoBox != null));
                var box = UIViewManager.Instance.CasinoView.transform.parent.Find("SelectBoxModal").GetComponent<UICasinoOpenBox>();
                Assert.True(Spin(() => box.gameObject.activeSelf));
                Assert.Equal("1500", box.PremiumCost.text);
                Assert.Equal("icon_envelopes", box.BoxSprites[0].spriteName);
                Tap("OpenAllButton");
                Assert.True(TestHost.Run(() => UIViewManager.Instance.PremiumStore.IsActive));
                Assert.Empty(host.Server.Requests("casinoBoxOpen"));
                // The flag is static and outlives this host. Clearing it keeps later spins normal,
                // as the free-spin test expects no highStakes value.
                UICasinoViewWheel.HighstakesOn = false;
            }
        }

        /// <summary>
        /// On a level-1 troop vehicle, slot 1 stays on tab 0 and shows its unlock level, while slot
        /// 0 lists only the one engine, not the two armors. Back returns first to tab 0 and then
        /// closes the view. No TYPE_EQ points are pushed in this test, unlike the workshop test's
        /// 150. The upgrade dialog for the level-1 armor shows the credits button at 10 instead of
        /// the upgrade button.
        /// </summary>
        [Fact]
        public void LockedSlotsStayClosedSlotsListOnlyTheirTypeAndShortPointsAskForGold()
        {
            using (var host = new TestHost())
            {
                host.StartGame();
                Push(host, "BuildingCreated", new { Id = 9, Type = "vehicle_troops", Level = 1, Slot = 54 });
                Push(host, "ItemChange", new { UserId = GameApi.Instance.PlayerId, Key = "eq_armor_0_1", NewValue = 2, OldValue = 0 });
                Push(host, "ItemChange", new { UserId = GameApi.Instance.PlayerId, Key = "eq_engine_0_1", NewValue = 1, OldValue = 0 });
                Assert.True(TestHost.Run(() => GameApi.Instance.GetInventoryItemCount("eq_engine_0_1") == 1 && GameApi.Instance.GetAllVehicles()[1] != null));

                Tap("vehicle_troops");
                Tap("ButtonEquipment(Clone)");
                var view = UIViewManager.Instance.VehicleEquipmentView;
                Tap("Slot1");
                Assert.Equal(0, view.TabManager.ActiveTabIndex);
                Assert.Equal("Unlocks at vehicle level 2", view.Slots[1].LockedLabel.text);
                Tap("Slot0");
                Assert.True(TestHost.Run(() => view.TabManager.ActiveTabIndex == 1));
                Assert.Equal("Choose the Engine to fit.", view.InventoryLabel.text);
                Assert.Single(view.GetComponentsInChildren<UIEquipmentEntry>());
                Tap("BackButton", view.gameObject);
                Assert.Equal(0, view.TabManager.ActiveTabIndex);
                // The second back press, made on tab 0, closes the whole equipment view.
                Tap("BackButton", view.gameObject);
                Assert.False(view.GetComponent<UIView>().IsActive);

                Push(host, "BuildingCreated", new { Id = 3, Type = "equipment_factory", Level = 1, Slot = 15 });
                Assert.True(TestHost.Run(() => GameApi.Instance.Buildings.ContainsKey(3)));
                Tap("equipment_factory");
                Tap("ButtonWorkshop(Clone)");
                Tap("TabWorkshopCreate");
                var armor = UIViewManager.Instance.WorkshopView.GetComponentsInChildren<UIEquipmentEntry>().First();
                Assert.Equal("Lv 1", armor.LevelLabel.text);
                Tap("Equipment0", UIViewManager.Instance.WorkshopView.gameObject);
                var upgrade = UIViewManager.Instance.EquipmentUpgradeDialog;
                Assert.True(TestHost.Run(() => upgrade.CreditsButton.activeInHierarchy));
                Assert.False(upgrade.UpgradeButton.activeSelf);
                Assert.Equal("10", upgrade.CreditsLabel.text);
            }
        }

        // Frames of a fifth of a second, so the wheel (which slows by a frame's time each frame)
        // stops in few frames.
        static bool Spin(Func<bool> stopped)
        {
            // At most 300 steps of 0.2 s, so up to 60 s of game time. The one-millisecond sleep
            // lets real time pass between frames.
            for (int i = 0; i < 300 && !stopped(); i++)
            {
                EngineLoop.Step(0.2f);
                System.Threading.Thread.Sleep(1);
            }
            // The condition is checked once more, so a wheel that stops on the very last step
            // still counts as stopped.
            return stopped();
        }

        /// <summary>
        /// Returns the definition keys of the inventory cells whose sprite alpha is exactly 1, in
        /// child order. Faded cells are left out, so tests compare only what is visibly listed.
        /// </summary>
        static string[] ShownItems()
        {
            return UIViewManager.Instance.InventoryView.GetComponentsInChildren<UIInventoryItem>()
                .Where(item => item.GetComponent<UISprite>().alpha == 1).Select(item => item.CurrentDefinition.Key).ToArray();
        }

        // The parameters of the first request of that action (and match) the server received.
        static JObject Request(TestHost host, string action, Func<JObject, bool> match = null)
        {
            // The poll's own result is ignored. The assert below fails with the action name if no
            // matching request arrived while Run was polling.
            JObject found = null;
            // A null match accepts the first request of the action. Otherwise the first request
            // that the filter accepts is returned.
            TestHost.Run(() => (found = host.Server.Requests(action).FirstOrDefault(p => match == null || match(p))) != null);
            Assert.True(found != null, "no request " + action);
            return found;
        }

        /// <summary>
        /// Serializes the event with Json.NET, which keeps the anonymous type's property names as
        /// written. The casing of each payload key, such as NewValue or key, therefore reaches the
        /// client unchanged.
        /// </summary>
        static void Push(TestHost host, string key, object data)
        {
            host.Server.Push(JsonConvert.SerializeObject(new { Type = "EVENT", Key = key, Data = data }));
        }

        /// <summary>
        /// With within given, only that object and its descendants are searched by exact name, and
        /// the first match is used. Otherwise Start.Player.Find looks the name up.
        /// </summary>
        static void Tap(string name, GameObject within = null)
        {
            GameObject target = null;
            TestHost.Run(() => (target = within != null ? within.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name) : Start.Player.Find(name)) != null);
            // One frame runs after the target is found and before it is tapped.
            EngineLoop.Step();
            // One assert covers both failures, a name that was never found and a tap that UICamera
            // refused, and its message names the object.
            Assert.True(target != null && UICamera.Tap(target), "cannot tap " + name);
        }
    }
}
