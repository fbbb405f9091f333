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
            MenuButton(menu, "MainMenuButtonInventory", () => UIViewManager.Instance.ShowInventory());
            MenuButton(menu, "MainMenuButtonStore", () => UIViewManager.Instance.ShowPremiumStore());

            var inventory = View(uiRoot, "InventoryView", true, typeof(UIUserInventoryList)).GetComponent<UIUserInventoryList>();
            inventory.ItemCellHeight = 200;
            inventory.ProfessionalCellHeight = 300;
            inventory.ItemCellPrefab = EngineLoop.Prefab(() => ItemCell("ItemCell"));
            inventory.ProfessionalCellPrefab = EngineLoop.Prefab(() => ItemCell("ProfessionalCell"));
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

            var useMultiple = View(uiRoot, "UseMultipleItemsView", false, typeof(UIUseMultipleItems)).GetComponent<UIUseMultipleItems>();
            Button(Child(useMultiple.gameObject, "UseButton"), new EventDelegate(useMultiple, "SendUseRequest"));
            CloseButton(useMultiple.gameObject);

            var buyItem = View(uiRoot, "ModalBuyDialogView", false, typeof(UIModalBuyItem));
            Button(Child(buyItem, "BuyButton"), new EventDelegate(buyItem.GetComponent<UIModalBuyItem>(), "BuyItem"));
            CloseButton(buyItem);

            var confirmation = View(uiRoot, "ModalPurchaseConfirmation", false, typeof(UIModalPurchaseConfirmation));
            var confirm = Child(confirmation, "ConfirmButton");
            Button(confirm, new EventDelegate(confirmation.GetComponent<UIModalPurchaseConfirmation>(), "BuyItem"), new EventDelegate(confirm.AddComponent<UIViewCloseButton>(), "CloseParentView"));
            CloseButton(confirmation);

            var store = View(uiRoot, "PremiumStore", true, typeof(UIPremiumStore)).GetComponent<UIPremiumStore>();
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

            var productModal = View(uiRoot, "ModalPremiumProduct", false, typeof(UIProductModal));
            Button(Child(productModal, "BuyButton"), new EventDelegate(productModal.GetComponent<UIProductModal>(), "BuyProduct"));
            CloseButton(productModal);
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
            var bottom = uiRoot.transform.Find("BottomMenu");
            if (bottom == null) bottom = Child(uiRoot, "BottomMenu").transform;
            var menu = bottom.Find("MainMenu");
            return menu != null ? menu.gameObject : Child(bottom.gameObject, "MainMenu");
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
