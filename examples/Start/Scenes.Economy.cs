/*
 * Builds the economy's screens at scene setup from code alone: each screen is a named GameObject
 * with components added, and its buttons are wired to methods given by name through EventDelegate.
 * BuildEconomy hands the UI root to Economy.Build, which takes the existing bottom main menu and
 * makes the inventory, item-purchase, premium store and premium product screens. It then calls the
 * boost, casino, gift and VIP, and workshop builders. Most screens come from Page and end with
 * CloseButton. Cell and row builders go to EngineLoop.Prefab, and the two item cells and the
 * single equipment row builder are each used by more than one screen. BuildGarage also reaches
 * outside the UI: it adds vehicle slots to BaseMap and adds options to existing buildings and to
 * UIActionOptions.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Start
{
    // The economy's objects: inventory and item store, gold store, boosts, casino, free gift, VIP,
    // workshop and vehicle equipment; the main menu's buttons that open them.
    public static partial class Scenes
    {
        /// <summary>
        /// Hands the UI root to Economy.Build, which does all of the economy's work.
        /// </summary>
        static partial void BuildEconomy(GameObject uiRoot)
        {
            Economy.Build(uiRoot);
        }

        // The economy's builders; nested so that their helpers stay apart from the other parts'.
        static class Economy
        {
            /// <summary>
            /// Order matters here: the inventory's item cells are made before BuildBoosts, which
            /// reuses them, and every screen goes under the same views object.
            /// </summary>
            internal static void Build(GameObject uiRoot)
            {
                // Unlike Find below, this does not create the menu when it is missing, so
                // BottomMenu/MainMenu must already exist under the UI root.
                var menu = uiRoot.transform.Find("BottomMenu/MainMenu").gameObject;
                var views = Find(uiRoot, "UIViewManager");
                // The lambdas read UIViewManager.Instance when the button is clicked, not now, so
                // the manager only has to exist by the time of the click.
                MenuButton(menu, "MainMenuButtonInventory", () => UIViewManager.Instance.ShowInventory());
                MenuButton(menu, "MainMenuButtonStore", () => UIViewManager.Instance.ShowPremiumStore());

                // The same builder makes both cells, and they differ only in object name. Both
                // prefabs are later handed to the boost overview and the legends store.
                var itemCell = EngineLoop.Prefab(() => ItemCell("ItemCell"));
                var professionalCell = EngineLoop.Prefab(() => ItemCell("ProfessionalCell"));
                var inventory = Page<UIUserInventoryList>(views, "InventoryView", true);
                // The list's cell heights are set per cell kind: 200 for plain items and 300 for
                // professional ones.
                inventory.ItemCellHeight = 200;
                inventory.ProfessionalCellHeight = 300;
                inventory.ItemCellPrefab = itemCell;
                inventory.ProfessionalCellPrefab = professionalCell;
                inventory.TitleLabel = Label(inventory.gameObject, "TitleLabel", "ui.store_title");
                // These resource and task children are made but left inactive, so the inventory
                // has them without showing them.
                Child(inventory.gameObject, "ResourceCapacity").AddComponent<UIModifierValue>().gameObject.SetActive(false);
                // Child takes extra component types here, so this object carries a UILabel and a
                // UIResourceProperty from creation.
                Child(inventory.gameObject, "ResourceCurrent", typeof(UILabel), typeof(UIResourceProperty)).SetActive(false);
                Child(inventory.gameObject, "ResourceRate").AddComponent<UIResourceRateDisplay>().gameObject.SetActive(false);
                Child(inventory.gameObject, "TaskContainer").SetActive(false);
                // One filter tab per ItemInventoryMode member, named "Tab" plus the member's name.
                // UserInput is skipped and gets no tab.
                foreach (ItemInventoryMode mode in Enum.GetValues(typeof(ItemInventoryMode)))
                {
                    if (mode == ItemInventoryMode.UserInput) continue;
                    var tab = Child(inventory.gameObject, "Tab" + mode);
                    tab.AddComponent<UISprite>();
                    // The UIChangeInventoryFilter is added inside the delegate's constructor
                    // argument, which is why the next line fetches it with GetComponent to set its
                    // Mode.
                    Button(tab, null, new EventDelegate(tab.AddComponent<UIChangeInventoryFilter>(), "ApplyMode"));
                    tab.GetComponent<UIChangeInventoryFilter>().Mode = mode;
                }
                // Unlike the modes, every ItemInventoryCategory member gets a tab, wired the same
                // way to ApplyCategory.
                foreach (ItemInventoryCategory category in Enum.GetValues(typeof(ItemInventoryCategory)))
                {
                    var tab = Child(inventory.gameObject, "Tab" + category);
                    tab.AddComponent<UISprite>();
                    Button(tab, null, new EventDelegate(tab.AddComponent<UIChangeInventoryCategory>(), "ApplyCategory"));
                    tab.GetComponent<UIChangeInventoryCategory>().Category = category;
                }
                CloseButton(inventory.gameObject);

                // The false passed to Page makes this and the other modal screens non-main views,
                // while the inventory and store pass true.
                var useMultiple = Page<UIUseMultipleItems>(views, "UseMultipleItemsView", false);
                // The slider is built on the ValueSlider child with ButtonAmountItems as Slider's
                // second argument, and it is stored for UIUseMultipleItems to read.
                useMultiple.ValueSlider = Slider(Child(useMultiple.gameObject, "ValueSlider"), "ButtonAmountItems");
                Button(useMultiple.gameObject, "UseButton", new EventDelegate(useMultiple, "SendUseRequest"));
                CloseButton(useMultiple.gameObject);

                var buyItem = Page<UIModalBuyItem>(views, "ModalBuyDialogView", false).gameObject;
                Button(buyItem, "BuyButton", new EventDelegate(buyItem.GetComponent<UIModalBuyItem>(), "BuyItem"));
                CloseButton(buyItem);

                var confirmation = Page<UIModalPurchaseConfirmation>(views, "ModalPurchaseConfirmation", false).gameObject;
                var confirm = Child(confirmation, "ConfirmButton");
                // The confirm button is given two delegates, buying first and then closing its
                // parent view through a UIViewCloseButton on the button itself. The separate
                // CloseButton below only closes.
                Button(confirm, null, new EventDelegate(confirmation.GetComponent<UIModalPurchaseConfirmation>(), "BuyItem"), new EventDelegate(confirm.AddComponent<UIViewCloseButton>(), "CloseParentView"));
                CloseButton(confirmation);

                var store = Page<UIPremiumStore>(views, "PremiumStore", true);
                // Builds a two-level chain: ScrollView with a UIScrollView, and inside it
                // ProductsTable with the UITable that the store fills.
                store.ProductsTable = Child(Child(store.gameObject, "ScrollView").AddComponent<UIScrollView>().gameObject, "ProductsTable").AddComponent<UITable>();
                // Each store product is a UIStoreProduct whose own BuyButton calls BuyProduct on
                // that product.
                store.ProductPrefab = EngineLoop.Prefab(() =>
                {
                    var product = new GameObject("Product").AddComponent<UIStoreProduct>();
                    Button(product.gameObject, "BuyButton", new EventDelegate(product, "BuyProduct"));
                    return product.gameObject;
                });
                // The sale timer is a label from Label, with UISaleTimerLabel added to the label's
                // object.
                Label(store.gameObject, "SaleTimer").gameObject.AddComponent<UISaleTimerLabel>();
                CloseButton(store.gameObject);

                // Billing lives on its own root object, outside the UI root, holding both TorriRio
                // and FFInAppPurchaseManager.
                var billing = new GameObject("TorriRio");
                // Resources.Load returns null when no TextAsset named TorriRio exists under a
                // Resources folder, and ConfigJson then stays null.
                billing.AddComponent<TorriRio>().ConfigJson = Resources.Load<TextAsset>("TorriRio");
                billing.AddComponent<FFInAppPurchaseManager>();

                // The remaining builders share the menu and views objects, and the boosts get the
                // item cells made above.
                BuildBoosts(menu, views, itemCell, professionalCell);
                BuildCasino(menu, views);
                BuildGiftAndVip(menu, views);
                BuildWorkshop(uiRoot, views);

                var productModal = Page<UIProductModal>(views, "ModalPremiumProduct", false).gameObject;
                // Each reward row is built from a fresh object that carries UIEventRewardEntry
                // from creation.
                productModal.GetComponent<UIProductModal>().RewardPrefab = EngineLoop.Prefab(() => new GameObject("Reward", typeof(UIEventRewardEntry)));
                Button(productModal, "BuyButton", new EventDelegate(productModal.GetComponent<UIProductModal>(), "BuyProduct"));
                // Both side images get a UITexture plus a UITextureAssetBundle on the same child.
                foreach (var side in new[] { "LazyLoadedTextureLeft", "LazyLoadedTextureRight" })
                    Child(productModal, side).AddComponent<UITexture>().gameObject.AddComponent<UITextureAssetBundle>();
                CloseButton(productModal);
            }

            /// <summary>
            /// Builds the boost screens, the legend detail modal, the legends store and the
            /// server-effects shortcut on the main menu.
            /// </summary>
            static void BuildBoosts(GameObject menu, GameObject views, GameObject itemCell, GameObject professionalCell)
            {
                MenuButton(menu, "MainMenuButtonBoosts", () => UIViewManager.Instance.BoostsOverview.Show());
                // LegendDetail is made before the overview because the three boost slots below
                // take its UIView as their DetailView.
                var legendDetail = Page<UIProfessionalDetails>(views, "LegendDetail", false).gameObject;
                Button(legendDetail, "DismissButton", new EventDelegate(legendDetail.GetComponent<UIProfessionalDetails>(), "DismissBoost"));
                CloseButton(legendDetail);

                var overview = Page<UIBoostOverview>(views, "BoostsOverview", true);
                overview.ItemEntryPrefab = itemCell;
                overview.ItemTable = Child(overview.gameObject, "ItemTable").AddComponent<UITable>();
                overview.BoostsGrid = Child(overview.gameObject, "BoostsGrid").AddComponent<UIGrid>();
                // Only boost entries are clickable, opening ShowDetails. Shield and active-skill
                // entries pass null, so Entry gives them no button.
                overview.BoostEntryPrefab = EngineLoop.Prefab(() => Entry<UIBoostEntry>("BoostEntry", "ShowDetails"));
                overview.ShieldEntryPrefab = EngineLoop.Prefab(() => Entry<UIShieldEntry>("ShieldEntry", null));
                overview.ActiveSkillPrefab = EngineLoop.Prefab(() => Entry<UIActiveSkillEntry>("ActiveSkillEntry", null));
                // The detail is a plain View with no screen component; its title, text and
                // time-left labels are stored on the overview.
                overview.DetailView = View(views, "BoostDetail");
                overview.DetailTitle = Child(overview.DetailView.gameObject, "DetailTitle").AddComponent<UILabel>();
                overview.DetailLabel = Child(overview.DetailView.gameObject, "DetailLabel").AddComponent<UILabel>();
                overview.DetailTimeLeft = Child(overview.DetailView.gameObject, "DetailTimeLeft").AddComponent<UILabel>();
                CloseButton(overview.DetailView.gameObject);
                // Three slots, BoostSlot0 to BoostSlot2, each told its SlotPosition and each
                // calling OnSlotClicked on itself.
                for (int position = 0; position < 3; position++)
                {
                    var slot = Child(overview.gameObject, "BoostSlot" + position).AddComponent<UIBoostSlot>();
                    slot.SlotPosition = position;
                    slot.DetailView = legendDetail.GetComponent<UIView>();
                    Button(slot.gameObject, null, new EventDelegate(slot, "OnSlotClicked"));
                }
                var storage = Child(overview.gameObject, "BoostStorage").AddComponent<UIBoostStorage>();
                // The storage's hire button calls ShowBoosts on the storage, and Button's result
                // is kept as HireButton.
                storage.HireButton = Button(storage.gameObject, "HireButton", new EventDelegate(storage, "ShowBoosts"));
                CloseButton(overview.gameObject);

                // The legends store shows both cell kinds, so it gets both the item and the
                // professional prefab.
                var store = Page<UIBoostInventory>(views, "LegendsStore", false);
                store.ItemEntryPrefab = itemCell;
                store.ProfessionalItemEntryPrefab = professionalCell;
                CloseButton(store.gameObject);

                var worldBoosts = Page<UIWorldBoosts>(views, "WorldBoosts", false).gameObject;
                CloseButton(worldBoosts);
                // ServerEffects sits on the main menu itself. Clicking it jumps to the WorldBoosts
                // view through UIJumpToView.
                var effects = Child(menu, "ServerEffects");
                effects.AddComponent<UIServerEffects>().Widget = effects.AddComponent<UIWidget>();
                Button(effects, null, new EventDelegate(effects.AddComponent<UIJumpToView>(), "JumpTo"));
                // TargetView is set after the button exists; the UIJumpToView was added inside the
                // delegate argument above.
                effects.GetComponent<UIJumpToView>().TargetView = worldBoosts.GetComponent<UIView>();
            }

            /// <summary>
            /// Builds the casino button on the menu, the wheel screen and the three-box modal.
            /// </summary>
            static void BuildCasino(GameObject menu, GameObject views)
            {
                // The menu's casino button is itself the UICasinoFreeSpin, and clicking it calls
                // RedirectToFreeSpin.
                var freeSpin = Child(menu, "MainMenuButtonCasino").AddComponent<UICasinoFreeSpin>();
                Button(freeSpin.gameObject, null, new EventDelegate(freeSpin, "RedirectToFreeSpin"));

                var casino = Page<UICasinoViewWheel>(views, "CasinoView", true);
                casino.SpinButton = Button(casino.gameObject, "SpinButton", new EventDelegate(casino, "Spin"));
                casino.HighstakesButton = Button(casino.gameObject, "HighstakesButton", new EventDelegate(casino, "ToggleHighstakes"));
                casino.WheelController = Child(casino.gameObject, "WheelController").AddComponent<UIWheelOfFortuneController>();
                // A chained assignment: the wheel goes under WheelController, is stored as the
                // controller's Wheel and is kept in the local wheel.
                var wheel = casino.WheelController.Wheel = Child(casino.WheelController.gameObject, "Wheel").AddComponent<UIWheelOfFortune>();
                // The wheel and the casino view share the same spin button.
                wheel.SpinButton = casino.SpinButton;
                wheel.SoundWin = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
                // Eight primary indicators and three secondary ones are filled by the one loop
                // below.
                wheel.IndicatorsPrimary = new UISprite[8];
                wheel.IndicatorsSecondary = new UISprite[3];
                for (int i = 0; i < 8; i++)
                {
                    // Casting the index to the enum names each light after that member, so "Light"
                    // plus its name; an index with no named member would give its digits.
                    wheel.IndicatorsPrimary[i] = Child(wheel.gameObject, "Light" + (WheelSlotsPrimary)i).AddComponent<UISprite>();
                    // Only the first three passes, i from 0 to 2, also make a secondary light.
                    if (i < 3) wheel.IndicatorsSecondary[i] = Child(wheel.gameObject, "Light" + (WheelSlotsSecondary)i).AddComponent<UISprite>();
                }
                CloseButton(casino.gameObject);

                var box = Page<UICasinoOpenBox>(views, "SelectBoxModal", false);
                box.BoxSprites = new UISprite[3];
                box.RewardDisplays = new UICasinoReward[3];
                for (int i = 0; i < 3; i++)
                {
                    box.BoxSprites[i] = Child(box.gameObject, "Box" + i).AddComponent<UISprite>();
                    // The method name is built from the index, so box 0 calls ChooseSlot0 and box
                    // 2 calls ChooseSlot2; each box has its own method.
                    Button(box.BoxSprites[i].gameObject, null, new EventDelegate(box, "ChooseSlot" + i));
                    box.RewardDisplays[i] = Child(box.gameObject, "Reward" + i).AddComponent<UICasinoReward>();
                }
                box.PremiumButton = Button(box.gameObject, "OpenAllButton", new EventDelegate(box, "ChooseSlotAll"));
                CloseButton(box.gameObject);
                // This must follow CloseButton, which made the CloseButton child that Find looks
                // up here.
                box.CloseButton = box.transform.Find("CloseButton").gameObject;
            }

            /// <summary>
            /// Builds the free-gift menu button with its not-ready modal, the VIP screen with its
            /// detail view, and the VIP icon on the menu.
            /// </summary>
            static void BuildGiftAndVip(GameObject menu, GameObject views)
            {
                var gift = Child(menu, "MainMenuButtonGift").AddComponent<UIFreeGift>();
                // The gift button gets a TweenScale, stored as TweenActive.
                gift.TweenActive = gift.gameObject.AddComponent<TweenScale>();
                Button(gift.gameObject, null, new EventDelegate(gift, "ClickClaim"));
                // The not-ready modal is a plain View holding one text label and a close button.
                gift.NotReadyModal = View(views, "FreeGiftNotReady");
                Label(gift.NotReadyModal.gameObject, "Text", "ui.free_gift_not_ready");
                CloseButton(gift.NotReadyModal.gameObject);

                var vip = Page<UIVipOverview>(views, "VipView", true);
                vip.LevelLockImages = new GameObject[10];
                // Levels run from 1 to 10 and are stored at level minus 1: level 1 at index 0,
                // level 10 at index 9.
                for (int level = 1; level <= 10; level++)
                {
                    var button = Child(vip.gameObject, "Level" + level).AddComponent<UIVipButton>();
                    button.Level = level;
                    button.gameObject.AddComponent<UISprite>();
                    Button(button.gameObject, null, new EventDelegate(button, "ShowDetails"));
                    vip.LevelLockImages[level - 1] = button.gameObject;
                }
                vip.DetailView = View(views, "VipDetail");
                vip.DetailTable = Child(vip.DetailView.gameObject, "DetailTable").AddComponent<UITable>();
                // Each detail row is a new object carrying UIModifierWidget from creation.
                vip.DetailRowPrefab = EngineLoop.Prefab(() => new GameObject("DetailRow", typeof(UIModifierWidget)));
                CloseButton(vip.DetailView.gameObject);
                Button(vip.gameObject, "InfoButton", new EventDelegate(vip, "ShowInfo"));
                // One UIButtonGetVipPoints on the VIP screen serves two buttons, points calling
                // ClickButton and time calling ClickButtonTime.
                var getVip = vip.gameObject.AddComponent<UIButtonGetVipPoints>();
                Button(vip.gameObject, "ButtonGetVipPoints", new EventDelegate(getVip, "ClickButton"));
                Button(vip.gameObject, "ButtonGetVipTime", new EventDelegate(getVip, "ClickButtonTime"));
                CloseButton(vip.gameObject);

                // VipIcon on the menu shows the VIP level through its VipLevel child label and
                // jumps to the VIP screen when clicked.
                var icon = Child(menu, "VipIcon");
                icon.AddComponent<UISprite>();
                icon.AddComponent<UIVipIcon>();
                Button(icon, null, new EventDelegate(icon.AddComponent<UIJumpToView>(), "JumpTo"));
                icon.GetComponent<UIJumpToView>().TargetView = vip.GetComponent<UIView>();
                Child(icon, "VipLevel").AddComponent<UILabel>().gameObject.AddComponent<UIVipLevelLabel>();
            }

            /// <summary>
            /// The garage is built first, then the workshop, the upgrade dialog, the vehicle
            /// equipment view and its select and boost dialogs.
            /// </summary>
            static void BuildWorkshop(GameObject uiRoot, GameObject views)
            {
                BuildGarage(uiRoot);
                // One row prefab is shared by the workshop and the vehicle view.
                var row = EngineLoop.Prefab(EquipmentRow);

                var workshop = Page<UIWorkshopView>(views, "WorkshopView", true);
                // Four columns match the four tiles that EquipmentRow puts in each row.
                workshop.Columns = 4;
                workshop.EquipmentCellHeight = 200;
                workshop.EquipmentCellPrefab = row;
                workshop.TabManager = Tabs(workshop.gameObject, "WorkshopReceive", "WorkshopCreate", "WorkshopRecycle");
                // Tabs keeps the order of its ids, so index 0 is the WorkshopReceive content,
                // where both receive buttons go.
                var receive = workshop.TabManager.TabContentObject[0];
                workshop.ReceiveButton = Button(receive, "ReceiveButton", new EventDelegate(workshop, "OnReceiveButton"));
                workshop.ReceiveCreditsButton = Button(receive, "ReceiveCreditsButton", new EventDelegate(workshop, "OnReceiveCreditsButton"));
                workshop.FilterSection = Child(workshop.gameObject, "FilterSection");
                // FilterButton lives in FilterSection, and its Label child becomes the workshop's
                // filter label.
                workshop.FilterButtonLabel = Label(Button(workshop.FilterSection, "FilterButton", new EventDelegate(workshop, "ToggleFilter")).gameObject, "Label");
                workshop.RecycleSection = Child(workshop.gameObject, "RecycleSection");
                workshop.RecycleButton = Button(workshop.RecycleSection, "RecycleButton", new EventDelegate(workshop, "OnRecycleButtonClicked"));
                workshop.RecycleButtonLabel = Label(workshop.RecycleButton.gameObject, "Label");
                workshop.RecycleResetButton = Button(workshop.RecycleSection, "RecycleResetButton", new EventDelegate(workshop, "OnResetButtonClicked"));
                workshop.EquipmentFilter = Child(workshop.gameObject, "EquipmentFilter").AddComponent<UIEquipmentFilter>();
                // Each pass makes one slot filter and one quality filter: type 0 to 3 is cast to
                // EquipmentSlotType and also used as the quality number.
                for (int type = 0; type < 4; type++)
                {
                    Child(workshop.EquipmentFilter.gameObject, "FilterSlot" + type).AddComponent<UIEquipmentFilterItem>().EquipmentSlot = (CALTAVIA.Network.Objects.EquipmentSlotType)type;
                    Child(workshop.EquipmentFilter.gameObject, "FilterQuality" + type).AddComponent<UIEquipmentFilterQuality>().Quality = type;
                }
                CloseButton(workshop.gameObject);

                var upgrade = Page<UIEquipmentUpgradeDialog>(views, "EquipmentUpgradeDialog", false);
                // Dialog gives the upgrade dialog the rarity colours and its InfoBonus0 to
                // InfoBonus2 labels.
                Dialog(upgrade);
                upgrade.UpgradeButton = Button(upgrade.gameObject, "UpgradeButton", new EventDelegate(upgrade, "OnUpgradeButton")).gameObject;
                upgrade.CreditsButton = Button(upgrade.gameObject, "CreditsButton", new EventDelegate(upgrade, "OnCreditsButton")).gameObject;
                CloseButton(upgrade.gameObject);

                var vehicle = Page<UIVehicleEquipmentView>(views, "VehicleEquipmentView", true);
                vehicle.Columns = 4;
                vehicle.EquipmentCellHeight = 200;
                vehicle.EquipmentCellPrefab = row;
                vehicle.TabManager = Tabs(vehicle.gameObject, "VehicleOverview", "VehicleInventory");
                vehicle.Slots = new UIEquipmentSlot[4];
                for (int i = 0; i < vehicle.Slots.Length; i++)
                {
                    // The four slots go into the first tab's content, VehicleOverview, in index
                    // order.
                    var slot = vehicle.Slots[i] = Child(vehicle.TabManager.TabContentObject[0], "Slot" + i).AddComponent<UIEquipmentSlot>();
                    slot.gameObject.AddComponent<UISprite>();
                    slot.QualityColors = RewardItem.RarityColors;
                    // A new delegate is made for each slot, so each keeps its own index. Its two
                    // parameters are set to the slot index and false: slot 2 calls OnSlotClicked
                    // with 2 and false.
                    var click = new EventDelegate(vehicle, "OnSlotClicked");
                    click.parameters[0].value = i;
                    click.parameters[1].value = false;
                    Button(slot.gameObject, null, click);
                }
                // Each property row is a new Property object with a Name and a Value label.
                vehicle.PropertiesRowPrefab = EngineLoop.Prefab(() =>
                {
                    var property = new GameObject("Property");
                    Label(property, "Name");
                    Label(property, "Value");
                    return property;
                });
                // The vehicle view has a back button calling OnViewBack. Unlike the other screens,
                // it is given no CloseButton here.
                Button(vehicle.gameObject, "BackButton", new EventDelegate(vehicle, "OnViewBack"));

                // The select dialog is made here and stored as the vehicle view's SelectDialog,
                // and it gets the view back as ParentView.
                var select = vehicle.SelectDialog = Page<UIEquipmentSelectDialog>(views, "EquipmentSelectDialog", false);
                Dialog(select);
                select.ParentView = vehicle;
                // The current-bonus labels are CurrentBonus0 to CurrentBonus2 from Labels.
                select.CurrentBonusLabels = Labels(select.gameObject, "CurrentBonus");
                select.ReplaceButton = Button(select.gameObject, "ReplaceButton", new EventDelegate(select, "OnReplaceButtonClick")).gameObject;
                // ReplaceButton and ConfirmButton both call OnReplaceButtonClick.
                select.ConfirmButton = Button(select.gameObject, "ConfirmButton", new EventDelegate(select, "OnReplaceButtonClick")).gameObject;
                select.RemoveButton = Button(select.gameObject, "RemoveButton", new EventDelegate(select, "OnRemoveButtonClick")).gameObject;
                select.BoostButton = Button(select.gameObject, "BoostButton", new EventDelegate(select, "OnBoostButtonClick")).gameObject;
                CloseButton(select.gameObject);

                // The boost dialog is stored as the select dialog's BoostDialog. Unlike the other
                // two dialogs, it does not go through Dialog.
                var boost = select.BoostDialog = Page<UIEquipmentBoostDialog>(views, "EquipmentBoostDialog", false);
                boost.BoostButton = Button(boost.gameObject, "ConfirmBoostButton", new EventDelegate(boost, "OnConfirmButton")).gameObject;
                boost.CreditsButton = Button(boost.gameObject, "CreditsBoostButton", new EventDelegate(boost, "OnCreditsButton")).gameObject;
                CloseButton(boost.gameObject);
            }

            // The base's garage (vehicle slots 53 to 58, which GameApi.GetAllVehicles reads), the
            // workshop option of the equipment factory and the equipment option of the vehicles, and
            // the vehicle's info with its licence plate in the building info.
            static void BuildGarage(GameObject uiRoot)
            {
                // GameObject.Find returns an active object named BaseMap, or null when there is
                // none.
                var map = GameObject.Find("BaseMap");
                // One building prefab per vehicle name, in that order. Every new slot below gets
                // this same array.
                var vehicles = new[] { "vehicle_speed", "vehicle_troops", "vehicle_resources" }.Select(BuildingPrefab).ToArray();
                // Each vehicle prefab's clickable building gains the Equipment option, which the
                // mapping below ties to ShowVehicleEquipment.
                foreach (var vehicle in vehicles) vehicle.GetComponent<ClickableBaseBuilding>().OptionList.Add(ActionOption.Equipment);
                for (int id = 53; id <= 58; id++)
                {
                    // The slots are EmptySlot_53 to EmptySlot_58 under BaseMap, each in the
                    // Vehicles category.
                    var slot = Child(map, "EmptySlot_" + id).AddComponent<BaseBuildingSlot>();
                    slot.Slot = slot;
                    slot.Renderer = Renderer(slot.gameObject, "EmptySlot");
                    slot.Id = id;
                    slot.Category = BuildingCategory.Vehicles;
                    slot.BuildingPrefabs = vehicles;
                    // Slots sit 5 apart and centred on zero: slot 53 at x = -12.5, slot 55 at x =
                    // -2.5, slot 58 at x = 12.5, all at y = 10.
                    slot.transform.localPosition = new Vector3((id - 53) * 5f - 12.5f, 10f, 0f);
                }
                // The factory is looked up among the building prefabs of the first
                // BaseBuildingSlot found under BaseMap. First throws InvalidOperationException if
                // that slot has no equipment_factory.
                var factory = map.GetComponentInChildren<BaseBuildingSlot>().BuildingPrefabs.First(b => b.name == "equipment_factory");
                factory.GetComponent<ClickableBaseBuilding>().OptionList.Add(ActionOption.Workshop);
                // The true argument lets GetComponentInChildren find the UIActionOptions even on
                // an inactive object.
                var options = uiRoot.GetComponentInChildren<UIActionOptions>(true);
                // The two new mappings are appended after the existing ones and not put in their
                // place, and the result is copied into a new array.
                options.OptionMapping = options.OptionMapping.Concat(new[]
                {
                    Option(ActionOption.Workshop, "ButtonWorkshop", "ShowWorkshop"),
                    Option(ActionOption.Equipment, "ButtonEquipment", "ShowVehicleEquipment"),
                }).ToArray();

                // The vehicle info panel is made under BuildingInfo/InfoContent. That path must
                // exist, since Transform.Find returns null for a missing path.
                var info = Child(uiRoot.transform.Find("BuildingInfo/InfoContent").gameObject, "vehicle_info");
                // The panel starts inactive.
                info.SetActive(false);
                info.AddComponent<UIVehicleInfo>();
                var rename = info.AddComponent<UIRenameBuilding>();
                // The rename component gets a licence-plate generator child, and the generator
                // gets its own NameInput child. RenameButton calls DoRename.
                rename.PlateGenerator = Child(info, "LicensePlate").AddComponent<UILicensePlateGenerator>();
                rename.PlateGenerator.NameInput = Child(rename.PlateGenerator.gameObject, "NameInput").AddComponent<UIInput>();
                Button(info, "RenameButton", new EventDelegate(rename, "DoRename"));
            }

            // A row of the equipment grids: four tiles, each opening its item.
            static GameObject EquipmentRow()
            {
                // The row's UIGrid is stored as its Grid.
                var row = new GameObject("EquipmentRow").AddComponent<UIEquipmentRow>();
                row.Grid = row.gameObject.AddComponent<UIGrid>();
                for (int i = 0; i < 4; i++)
                {
                    var entry = Child(row.gameObject, "Equipment" + i).AddComponent<UIEquipmentEntry>();
                    entry.gameObject.AddComponent<UISprite>();
                    entry.QualityColors = RewardItem.RarityColors;
                    Button(entry.gameObject, null, new EventDelegate(entry, "HandleClick"));
                    // Each pass overwrites EntryPrefab, so it ends as the last tile, Equipment3.
                    row.EntryPrefab = entry.gameObject;
                }
                return row.gameObject;
            }

            /// <summary>
            /// Builds a tab set: for each id, a content child under Tabs and a button named "Tab"
            /// plus the id directly under the view. For example, the vehicle view gets
            /// Tabs/VehicleOverview and TabVehicleOverview at index 0.
            /// </summary>
            static UITabManager Tabs(GameObject view, params string[] ids)
            {
                var tabs = Child(view, "Tabs").AddComponent<UITabManager>();
                tabs.TabContentObject = new GameObject[ids.Length];
                tabs.TabButtons = new UITabButton[ids.Length];
                for (int i = 0; i < ids.Length; i++)
                {
                    var content = tabs.TabContentObject[i] = Child(tabs.gameObject, ids[i]);
                    var shown = content.AddComponent<UIOnTabShowContent>();
                    shown.Id = ids[i];
                    // Each content's UIOnTabShowContent keeps its id, with the whole view as its
                    // Receiver.
                    shown.Receiver = view;
                    var button = tabs.TabButtons[i] = Child(view, "Tab" + ids[i]).AddComponent<UITabButton>();
                    button.Manager = tabs;
                    // TabContentIndex links the button to the content at the same index in
                    // TabContentObject.
                    button.TabContentIndex = i;
                    button.Sprite = button.gameObject.AddComponent<UISprite>();
                    Button(button.gameObject, null, new EventDelegate(button, "SelectTabIndex"));
                }
                return tabs;
            }

            /// <summary>
            /// Shared setup of the equipment dialogs: the rarity colours and the InfoBonus0 to
            /// InfoBonus2 labels.
            /// </summary>
            static void Dialog(UIEquipmentBaseDialog dialog)
            {
                dialog.QualityColors = RewardItem.RarityColors;
                dialog.InfoBonusLabels = Labels(dialog.gameObject, "InfoBonus");
            }

            static UILabel[] Labels(GameObject parent, string name)
            {
                // Always three labels, named with the suffixes 0, 1 and 2.
                return new[] { Label(parent, name + "0"), Label(parent, name + "1"), Label(parent, name + "2") };
            }

            /// <summary>
            /// Makes a list entry with a sprite and component T. It gets a button calling onClick
            /// on T only when onClick is not null.
            /// </summary>
            static GameObject Entry<T>(string name, string onClick) where T : MonoBehaviour
            {
                var entry = new GameObject(name);
                entry.AddComponent<UISprite>();
                var component = entry.AddComponent<T>();
                if (onClick != null) Button(entry, null, new EventDelegate(component, onClick));
                return entry;
            }

            /// <summary>
            /// An item cell: a sprite, a UIInventoryItem, a use button and a buy button. Its
            /// premium cost label sits inside the buy button.
            /// </summary>
            static GameObject ItemCell(string name)
            {
                var cell = new GameObject(name);
                cell.AddComponent<UISprite>();
                var item = cell.AddComponent<UIInventoryItem>();
                item.UseButton = Button(cell, "UseButton", new EventDelegate(item, "OnRequestUsage"));
                // The use button gets a UIMultipleItemsButton that points back at the cell's item.
                item.UseButton.gameObject.AddComponent<UIMultipleItemsButton>().ItemEntry = item;
                item.BuyButton = Button(cell, "BuyButton", new EventDelegate(item, "OnRequestBuy"));
                item.PremiumCostLabel = Label(item.BuyButton.gameObject, "PremiumCostLabel");
                return cell;
            }

            // The child of that name, made when missing (UIBoostOverview finds its LegendDetail view
            // among the children of UIViewManager's object, which is made after the parts).
            static GameObject Find(GameObject parent, string name)
            {
                // Transform.Find returns null when there is no such child, and a new child of that
                // name is then made.
                var found = parent.transform.Find(name);
                return found != null ? found.gameObject : Child(parent, name);
            }

            static void MenuButton(GameObject menu, string name, EventDelegate.Callback onClick)
            {
                // Wraps the callback in an EventDelegate so the menu button is built like every
                // other button.
                Button(menu, name, new EventDelegate(onClick));
            }

            // A screen of the economy: a view (see View) carrying the screen component T.
            static T Page<T>(GameObject parent, string name, bool mainView) where T : Component
            {
                var view = View(parent, name);
                // Sets the view's MainView flag before the screen component T is added.
                view.MainView = mainView;
                return view.gameObject.AddComponent<T>();
            }

            static void CloseButton(GameObject view)
            {
                var close = Child(view, "CloseButton");
                // The close button's UIViewCloseButton calls CloseParentView. The child is always
                // named CloseButton, which the casino box looks up by that name.
                Button(close, null, new EventDelegate(close.AddComponent<UIViewCloseButton>(), "CloseParentView"));
            }
        }
    }
}
