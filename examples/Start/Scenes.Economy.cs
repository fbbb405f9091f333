using System;
using UnityEngine;

namespace Start
{
    // The economy's objects: inventory and item store, gold store, boosts, casino, free gift, VIP,
    // workshop and vehicle equipment; the main menu's buttons that open them.
    public static partial class Scenes
    {
        static partial void BuildEconomy(GameObject uiRoot)
        {
            var menu = Menu(uiRoot);
            var views = Find(uiRoot, "UIViewManager");
            MenuButton(menu, "MainMenuButtonInventory", () => UIViewManager.Instance.ShowInventory());
            MenuButton(menu, "MainMenuButtonStore", () => UIViewManager.Instance.ShowPremiumStore());

            var itemCell = EngineLoop.Prefab(() => ItemCell("ItemCell"));
            var professionalCell = EngineLoop.Prefab(() => ItemCell("ProfessionalCell"));
            var inventory = View(views, "InventoryView", true, typeof(UIUserInventoryList)).GetComponent<UIUserInventoryList>();
            inventory.ItemCellHeight = 200;
            inventory.ProfessionalCellHeight = 300;
            inventory.ItemCellPrefab = itemCell;
            inventory.ProfessionalCellPrefab = professionalCell;
            foreach (ItemInventoryMode mode in Enum.GetValues(typeof(ItemInventoryMode)))
            {
                if (mode == ItemInventoryMode.UserInput) continue;
                var tab = Child(inventory.gameObject, "Tab" + mode);
                tab.AddComponent<UISprite>();
                Button(tab, new EventDelegate(tab.AddComponent<UIChangeInventoryFilter>(), "ApplyMode"));
                tab.GetComponent<UIChangeInventoryFilter>().Mode = mode;
            }
            foreach (ItemInventoryCategory category in Enum.GetValues(typeof(ItemInventoryCategory)))
            {
                var tab = Child(inventory.gameObject, "Tab" + category);
                tab.AddComponent<UISprite>();
                Button(tab, new EventDelegate(tab.AddComponent<UIChangeInventoryCategory>(), "ApplyCategory"));
                tab.GetComponent<UIChangeInventoryCategory>().Category = category;
            }
            CloseButton(inventory.gameObject);

            var useMultiple = View(views, "UseMultipleItemsView", false, typeof(UIUseMultipleItems)).GetComponent<UIUseMultipleItems>();
            Button(Child(useMultiple.gameObject, "UseButton"), new EventDelegate(useMultiple, "SendUseRequest"));
            CloseButton(useMultiple.gameObject);

            var buyItem = View(views, "ModalBuyDialogView", false, typeof(UIModalBuyItem));
            Button(Child(buyItem, "BuyButton"), new EventDelegate(buyItem.GetComponent<UIModalBuyItem>(), "BuyItem"));
            CloseButton(buyItem);

            var confirmation = View(views, "ModalPurchaseConfirmation", false, typeof(UIModalPurchaseConfirmation));
            var confirm = Child(confirmation, "ConfirmButton");
            Button(confirm, new EventDelegate(confirmation.GetComponent<UIModalPurchaseConfirmation>(), "BuyItem"), new EventDelegate(confirm.AddComponent<UIViewCloseButton>(), "CloseParentView"));
            CloseButton(confirmation);

            var store = View(views, "PremiumStore", true, typeof(UIPremiumStore)).GetComponent<UIPremiumStore>();
            store.ProductsTable = Child(Child(store.gameObject, "ScrollView").AddComponent<UIScrollView>().gameObject, "ProductsTable").AddComponent<UITable>();
            store.ProductPrefab = EngineLoop.Prefab(() =>
            {
                var product = new GameObject("Product").AddComponent<UIStoreProduct>();
                Button(Child(product.gameObject, "BuyButton"), new EventDelegate(product, "BuyProduct"));
                return product.gameObject;
            });
            CloseButton(store.gameObject);

            var billing = new GameObject("TorriRio");
            billing.AddComponent<TorriRio>().ConfigJson = Resources.Load<TextAsset>("TorriRio");
            billing.AddComponent<FFInAppPurchaseManager>();

            BuildBoosts(menu, views, itemCell, professionalCell);
            BuildCasino(menu, views);
            BuildGiftAndVip(menu, views);

            var productModal = View(views, "ModalPremiumProduct", false, typeof(UIProductModal));
            Button(Child(productModal, "BuyButton"), new EventDelegate(productModal.GetComponent<UIProductModal>(), "BuyProduct"));
            CloseButton(productModal);
        }

        static void BuildBoosts(GameObject menu, GameObject views, GameObject itemCell, GameObject professionalCell)
        {
            MenuButton(menu, "MainMenuButtonBoosts", () => UIViewManager.Instance.BoostsOverview.Show());
            var legendDetail = View(views, "LegendDetail", false, typeof(UIProfessionalDetails));
            Button(Child(legendDetail, "DismissButton"), new EventDelegate(legendDetail.GetComponent<UIProfessionalDetails>(), "DismissBoost"));
            CloseButton(legendDetail);

            var overview = View(views, "BoostsOverview", true, typeof(UIBoostOverview)).GetComponent<UIBoostOverview>();
            overview.ItemEntryPrefab = itemCell;
            overview.BoostEntryPrefab = EngineLoop.Prefab(() => Entry<UIBoostEntry>("BoostEntry", "ShowDetails"));
            overview.ShieldEntryPrefab = EngineLoop.Prefab(() => Entry<UIShieldEntry>("ShieldEntry", null));
            overview.ActiveSkillPrefab = EngineLoop.Prefab(() => Entry<UIActiveSkillEntry>("ActiveSkillEntry", null));
            overview.DetailView = View(views, "BoostDetail", false).GetComponent<UIView>();
            overview.DetailTitle = Child(overview.DetailView.gameObject, "DetailTitle").AddComponent<UILabel>();
            overview.DetailLabel = Child(overview.DetailView.gameObject, "DetailLabel").AddComponent<UILabel>();
            overview.DetailTimeLeft = Child(overview.DetailView.gameObject, "DetailTimeLeft").AddComponent<UILabel>();
            CloseButton(overview.DetailView.gameObject);
            for (int position = 0; position < 3; position++)
            {
                var slot = Child(overview.gameObject, "BoostSlot" + position).AddComponent<UIBoostSlot>();
                slot.SlotPosition = position;
                slot.DetailView = legendDetail.GetComponent<UIView>();
                Button(slot.gameObject, new EventDelegate(slot, "OnSlotClicked"));
            }
            var storage = Child(overview.gameObject, "BoostStorage").AddComponent<UIBoostStorage>();
            storage.HireButton = Button(Child(storage.gameObject, "HireButton"), new EventDelegate(storage, "ShowBoosts"));
            CloseButton(overview.gameObject);

            var store = View(views, "LegendsStore", false, typeof(UIBoostInventory)).GetComponent<UIBoostInventory>();
            store.ItemEntryPrefab = itemCell;
            store.ProfessionalItemEntryPrefab = professionalCell;
            CloseButton(store.gameObject);

            var worldBoosts = View(views, "WorldBoosts", false, typeof(UIWorldBoosts));
            CloseButton(worldBoosts);
            var effects = Child(menu, "ServerEffects");
            effects.AddComponent<UIWidget>();
            effects.AddComponent<UIServerEffects>();
            Button(effects, new EventDelegate(effects.AddComponent<UIJumpToView>(), "JumpTo"));
            effects.GetComponent<UIJumpToView>().TargetView = worldBoosts.GetComponent<UIView>();
        }

        static void BuildCasino(GameObject menu, GameObject views)
        {
            var freeSpin = Child(menu, "MainMenuButtonCasino").AddComponent<UICasinoFreeSpin>();
            Button(freeSpin.gameObject, new EventDelegate(freeSpin, "RedirectToFreeSpin"));

            var casino = View(views, "CasinoView", true, typeof(UICasinoViewWheel)).GetComponent<UICasinoViewWheel>();
            casino.SpinButton = Button(Child(casino.gameObject, "SpinButton"), new EventDelegate(casino, "Spin"));
            casino.HighstakesButton = Button(Child(casino.gameObject, "HighstakesButton"), new EventDelegate(casino, "ToggleHighstakes"));
            casino.WheelController = Child(casino.gameObject, "WheelController").AddComponent<UIWheelOfFortuneController>();
            var wheel = casino.WheelController.Wheel = Child(casino.WheelController.gameObject, "Wheel").AddComponent<UIWheelOfFortune>();
            wheel.SpinButton = casino.SpinButton;
            wheel.SoundWin = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
            wheel.IndicatorsPrimary = new UISprite[8];
            wheel.IndicatorsSecondary = new UISprite[3];
            for (int i = 0; i < 8; i++)
            {
                wheel.IndicatorsPrimary[i] = Child(wheel.gameObject, "Light" + (WheelSlotsPrimary)i).AddComponent<UISprite>();
                if (i < 3) wheel.IndicatorsSecondary[i] = Child(wheel.gameObject, "Light" + (WheelSlotsSecondary)i).AddComponent<UISprite>();
            }
            CloseButton(casino.gameObject);

            var box = View(views, "SelectBoxModal", false, typeof(UICasinoOpenBox)).GetComponent<UICasinoOpenBox>();
            box.BoxSprites = new UISprite[3];
            box.RewardDisplays = new UICasinoReward[3];
            for (int i = 0; i < 3; i++)
            {
                box.BoxSprites[i] = Child(box.gameObject, "Box" + i).AddComponent<UISprite>();
                Button(box.BoxSprites[i].gameObject, new EventDelegate(box, "ChooseSlot" + i));
                box.RewardDisplays[i] = Child(box.gameObject, "Reward" + i).AddComponent<UICasinoReward>();
            }
            box.PremiumButton = Button(Child(box.gameObject, "OpenAllButton"), new EventDelegate(box, "ChooseSlotAll"));
            CloseButton(box.gameObject);
            box.CloseButton = box.transform.Find("CloseButton").gameObject;
        }

        static void BuildGiftAndVip(GameObject menu, GameObject views)
        {
            var gift = Child(menu, "MainMenuButtonGift").AddComponent<UIFreeGift>();
            gift.TweenActive = gift.gameObject.AddComponent<TweenScale>();
            Button(gift.gameObject, new EventDelegate(gift, "ClickClaim"));
            gift.NotReadyModal = View(views, "FreeGiftNotReady", false).GetComponent<UIView>();
            CloseButton(gift.NotReadyModal.gameObject);

            var vip = View(views, "VipView", true, typeof(UIVipOverview)).GetComponent<UIVipOverview>();
            vip.LevelLockImages = new GameObject[10];
            for (int level = 1; level <= 10; level++)
            {
                var button = Child(vip.gameObject, "Level" + level).AddComponent<UIVipButton>();
                button.Level = level;
                button.gameObject.AddComponent<UISprite>();
                Button(button.gameObject, new EventDelegate(button, "ShowDetails"));
                vip.LevelLockImages[level - 1] = button.gameObject;
            }
            vip.DetailView = View(views, "VipDetail", false).GetComponent<UIView>();
            vip.DetailTable = Child(vip.DetailView.gameObject, "DetailTable").AddComponent<UITable>();
            vip.DetailRowPrefab = EngineLoop.Prefab(() => new GameObject("DetailRow", typeof(UIModifierWidget)));
            CloseButton(vip.DetailView.gameObject);
            CloseButton(vip.gameObject);

            var icon = Child(menu, "VipIcon");
            icon.AddComponent<UISprite>();
            icon.AddComponent<UIVipIcon>();
            Button(icon, new EventDelegate(icon.AddComponent<UIJumpToView>(), "JumpTo"));
            icon.GetComponent<UIJumpToView>().TargetView = vip.GetComponent<UIView>();
            Child(icon, "VipLevel").AddComponent<UILabel>().gameObject.AddComponent<UIVipLevelLabel>();
        }

        static GameObject Entry<T>(string name, string onClick) where T : MonoBehaviour
        {
            var entry = new GameObject(name);
            entry.AddComponent<UISprite>();
            var component = entry.AddComponent<T>();
            if (onClick != null) Button(entry, new EventDelegate(component, onClick));
            return entry;
        }

        static GameObject ItemCell(string name)
        {
            var cell = new GameObject(name);
            cell.AddComponent<UISprite>();
            var item = cell.AddComponent<UIInventoryItem>();
            item.UseButton = Button(Child(cell, "UseButton"), new EventDelegate(item, "OnRequestUsage"));
            item.UseButton.gameObject.AddComponent<UIMultipleItemsButton>().ItemEntry = item;
            item.BuyButton = Button(Child(cell, "BuyButton"), new EventDelegate(item, "OnRequestBuy"));
            return cell;
        }

        // The main menu at the bottom of the screen ("UI Root/BottomMenu/MainMenu").
        static GameObject Menu(GameObject uiRoot)
        {
            return Find(Find(uiRoot, "BottomMenu"), "MainMenu");
        }

        static GameObject Find(GameObject parent, string name)
        {
            var found = parent.transform.Find(name);
            return found != null ? found.gameObject : Child(parent, name);
        }

        static void MenuButton(GameObject menu, string name, EventDelegate.Callback onClick)
        {
            Button(Child(menu, name), new EventDelegate(onClick));
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A screen as a scene holds it: hidden until shown, with its tween group and components.
        static GameObject View(GameObject parent, string name, bool mainView, params Type[] components)
        {
            var go = Child(parent, name);
            go.SetActive(false);
            go.AddComponent<UITweenGroup>();
            go.AddComponent<UIView>().MainView = mainView;
            foreach (var type in components) go.AddComponent(type);
            return go;
        }

        static UIButton Button(GameObject go, params EventDelegate[] onClick)
        {
            var button = go.AddComponent<UIButton>();
            button.onClick.AddRange(onClick);
            return button;
        }

        static void CloseButton(GameObject view)
        {
            var close = Child(view, "CloseButton");
            Button(close, new EventDelegate(close.AddComponent<UIViewCloseButton>(), "CloseParentView"));
        }
    }
}
