/*
 * Shows one vehicle's equipment in two tabs: tab 0 shows the slots, the vehicle sprite and the
 * summed modifier properties of the fitted items, and tab 1 is a grid of owned equipment that fits
 * the slot being filled. A slot click either opens the inventory tab (empty slot or forced
 * selection) or opens SelectDialog for the fitted item. Picking from the grid opens the same
 * dialog in replace mode, and RemoveEquipment and ReplaceEquipment send the server request and
 * return to tab 0. ConfigureOverview must run before any slot click, because it loads Vehicle,
 * which the later methods read without a null check.
 */
using System;
using System.Collections.Generic;
using CALTAVIA.Network.Objects;
using UnityEngine;

public class UIVehicleEquipmentView : MonoBehaviour, FFListViewDataSource {
    /// <summary>
    /// Id of the vehicle shown; every equipment and building event handler compares against it, and
    /// ConfigureOverview looks it up among all vehicles.
    /// </summary>
    public long VehicleId;

    public UITabManager TabManager;

    public Color BoostedColor;
    public Color DefaultColor;

    public UIEquipmentSelectDialog SelectDialog;

    /// <summary>
    /// Loaded by ConfigureOverview; null when no vehicle has VehicleId.
    /// </summary>
    private BuildingInstance Vehicle;

    // ========== Tab 0 ============

    public UIScrollView PropertiesScrollView;
    public UITableAdvanced PropertiesTable;
    public GameObject PropertiesRowPrefab;

    public UI2DSprite VehicleSprite;
    public UIEquipmentSlot[] Slots;

    [Serializable]
    public struct VehicleSpriteMappingType
    {
        public string Key;
        public Sprite Sprite;
    }

    /// <summary>
    /// Each entry's Key is compared with the vehicle's Type to pick the sprite.
    /// </summary>
    public VehicleSpriteMappingType[] VehicleSpriteMapping;


    // ========== Tab 1 ============
    public int EquipmentCellHeight;
    public int Columns;
    public FFListView ListView;

    public UILabel InventoryLabel;

    /// <summary>
    /// Grid items, rebuilt by ConfigureInventory; the list view reads them through RecordCount and
    /// UpdateCell.
    /// </summary>
    private List<UIWorkshopView.ItemWithQuantity> ListData;

    /// <summary>
    /// Set by OnSlotClicked before tab 1 opens: the slot type filters the inventory, the current
    /// item chooses the header text, and the index is handed to SelectDialog in
    /// OnEquipmentSelected.
    /// </summary>
    private EquipmentSlotType SelectingSlotType;
    private string SelectingCurrentItem;
    private int SelectingSlotIndex;

    public GameObject EquipmentCellPrefab;

    /// <summary>
    /// Subscribed here and removed in OnDestroy, so a destroyed view gets no further GameApi
    /// events.
    /// </summary>
    private void Start() {
        GameApi.Instance.OnEquipmentAssigned += OnEquipmentAssigned;
        GameApi.Instance.OnEquipmentBoosted += OnEquipmentBoosted;
        GameApi.Instance.OnInventoryChange += OnInventoryChange;
        GameApi.Instance.OnBuildingRemoved += OnBuildingRemoved;
        GameApi.Instance.OnBuildingUpdated += OnBuildingUpdated;


    }

    private void OnDestroy() {
        GameApi.Instance.OnEquipmentAssigned -= OnEquipmentAssigned;
        GameApi.Instance.OnEquipmentBoosted -= OnEquipmentBoosted;
        GameApi.Instance.OnInventoryChange -= OnInventoryChange;
        GameApi.Instance.OnBuildingRemoved -= OnBuildingRemoved;
        GameApi.Instance.OnBuildingUpdated -= OnBuildingUpdated;
    }

    public void OnViewShow() {
        ConfigureOverview();
        TabManager.ShowTab(0);
    }

    /// <summary>
    /// From the inventory tab Back returns to a rebuilt overview; only from the overview does it
    /// hide the whole view.
    /// </summary>
    public void OnViewBack() {
        if(TabManager.ActiveTabIndex > 0) {
            ConfigureOverview();
            TabManager.ShowTab(0);
        } else {
            GetComponent<UIView>().Hide();
        }
    }

    /// <summary>
    /// Rebuilds only when this vehicle changed while the overview is visible; OnViewShow rebuilds
    /// it anyway when the view is shown.
    /// </summary>
    void OnEquipmentAssigned(long vehicleId, int slotIndex, string key) {
        if(VehicleId == vehicleId && TabManager.ActiveTabIndex == 0 && gameObject.activeSelf) {
            ConfigureOverview();
        }
    }

    void OnEquipmentBoosted(long vehicleId, int slotIndex, long expires) {
        if(VehicleId == vehicleId && TabManager.ActiveTabIndex == 0 && gameObject.activeSelf) {
            ConfigureOverview();
        }
    }

    /// <summary>
    /// Inventory changes matter only while the grid is shown, and only for keys with the "eq_"
    /// prefix that ConfigureInventory lists.
    /// </summary>
    void OnInventoryChange(string key, int quantity, int oldQuantity) {
        if(TabManager.ActiveTabIndex == 1 && gameObject.activeSelf && key.StartsWith("eq_")) {
            ConfigureInventory();
        }
    }

    void OnBuildingUpdated(PlayerBuilding building) {
        if(VehicleId == building.Id && TabManager.ActiveTabIndex == 0 && gameObject.activeSelf) {
            ConfigureOverview();
        }
    }

    /// <summary>
    /// Closes SelectDialog as well as this view as soon as the shown vehicle is removed, whatever
    /// tab is active.
    /// </summary>
    void OnBuildingRemoved(PlayerBuilding building) {
        if(VehicleId == building.Id) {
            SelectDialog.GetComponent<UIView>().Hide();
            GetComponent<UIView>().Hide();
        }
    }

    public void ConfigureOverview() {
        long serverTime = GameApi.Instance.GetServerTime();

        int i = 0;
        // Slot index comes from position in Slots: the first element is slot 0.
        foreach(var slot in Slots) {
            slot.SlotIndex = i;
            slot.Configure(VehicleId);
            ++i;
        }

        Vehicle = GameApi
            .Instance
            .GetAllVehicles()
            .Find(b => b != null && b.Id == VehicleId);

        if(Vehicle != null) {
            // If no mapping has the vehicle's Type, Array.Find returns a default struct and the
            // sprite becomes null.
            VehicleSprite.sprite2D = Array.Find(VehicleSpriteMapping, t => t.Key == Vehicle.Type).Sprite;
        }

        PropertiesScrollView.ResetPosition();
        PropertiesTable.ClearContent();

        // One entry per modifier key across all fitted items: x is the summed value, y is 1 if any
        // contributing slot is boosted.
        Dictionary<string, Vector2> VehicleSlotProperties = new Dictionary<string, Vector2>();
        Vector2 current = Vector2.zero;

        if(Vehicle != null && Vehicle.Equipment != null) {
            foreach(var slot in Vehicle.Equipment) {
                // A boost counts while its expiry lies after the server time; a boosted item adds
                // one and a half times its modifier value.
                float isActive = ((slot.Boost > serverTime) ? 1 : 0);

                ItemDefinition item = GameMetaData.FindItem(slot.Key);

                if(item != null && item.Modifier != null) {
                    foreach(var mod in item.Modifier) {

                        // These keys never become property rows; eqVehicle is read in
                        // ConfigureInventory as the item's vehicle scope.
                        if(mod.Key == "eqSlot" ||
                            mod.Key == "eqQuality" ||
                            mod.Key == "eqVehicle") {
                            continue;
                        }

                        // Example for one key: an unboosted slot with 10 and then a boosted slot
                        // with 20 give 10, then 10 + 20 + 10 = 40 with y = 1, so the row shows 40
                        // in BoostedColor.
                        if(!VehicleSlotProperties.TryGetValue(mod.Key, out current)) {
                            current = new Vector2(0f, isActive);
                        }

                        // x = value, y = is any boosted
                        VehicleSlotProperties[mod.Key] = new Vector2(
                            (float)(current.x + mod.Value + mod.Value * isActive * 0.5),
							Mathf.Max(current.y, isActive));
                    }
                }
            }
        }

        foreach(var prop in VehicleSlotProperties) {
            GameObject row = NGUITools.AddChild(PropertiesTable.gameObject, PropertiesRowPrefab);

            int i2 = 0;
            // The first label in the row prefab gets the localized modifier name; every later
            // label gets the formatted value, colored by the boosted flag.
            foreach(var label in row.GetComponentsInChildren<UILabel>()) {
                if(i2 == 0) {
                    label.text = GarnetecLocalization.GetFormattedValue("modifier." + prop.Key);
                } else {
                    label.text = NumberFormatter.GetStringForModifierValue(prop.Key, prop.Value.x);
                    label.color = prop.Value.y > 0 ? BoostedColor : DefaultColor;
                }

                i2++;
            }
        }

        // Reposition lays out the new rows before the scroll view is reset a second time.
        PropertiesTable.Reposition();
        PropertiesScrollView.ResetPosition();
    }

    /// <summary>
    /// Needs Vehicle loaded by ConfigureOverview. An empty slot, or select set to true, opens the
    /// inventory tab only if the slot's unlock level is at most the vehicle level; a locked slot
    /// does nothing. An occupied slot opens SelectDialog for its item.
    /// </summary>
    public void OnSlotClicked(int slotIndex, bool select = false) {
        string key = Vehicle.GetItemAtSlot(slotIndex);

        if(select || string.IsNullOrEmpty(key)) {
            if(GameApi.Instance.GetEquipmentSlotUnlockLevel(slotIndex) <= Vehicle.Level) {
                SelectingSlotIndex = slotIndex;
                SelectingSlotType = GameApi.Instance.GetEquipmentSlotType(slotIndex);
                SelectingCurrentItem = key;
                TabManager.ShowTab(1);
                ListView.UpdateViewPortHeight();
                ConfigureInventory();
            }
        } else {
            SelectDialog.SlotIndex = slotIndex;
            SelectDialog.SetItem(key);
            SelectDialog.GetComponent<UIView>().Show(false);
        }
    }

    /// <summary>
    /// Position is the vehicle scope index read from an item's eqVehicle modifier; index 0 holds an
    /// empty string because scope 0 means the item fits any vehicle.
    /// </summary>
    public string[] VehicleTypeIndexes = new string[] { string.Empty, "vehicle_speed", "vehicle_troops", "vehicle_resources" };

    /// <summary>
    /// Orders by DisplayNameArgs[2] descending (the index into RarityColors), then
    /// DisplayNameArgs[0] descending, then SortIndex ascending: args [2]=2,[0]=5 come before
    /// [2]=2,[0]=3, which come before [2]=1,[0]=9. The first result test is always true and just
    /// starts the chain.
    /// </summary>
    private Comparison<UIWorkshopView.ItemWithQuantity> SortItems =
        (a, b) => {
            int result = 0;

            if(result == 0) {
                result = b.Key.DisplayNameArgs[2] - a.Key.DisplayNameArgs[2];
            }

            if(result == 0) {
                result = b.Key.DisplayNameArgs[0] - a.Key.DisplayNameArgs[0];
            }

            if(result == 0) {
                result = a.Key.SortIndex - b.Key.SortIndex;
            }

            return result;
        };

    /// <summary>
    /// Keeps inventory entries with quantity above zero, an "eq_" key, a known definition, a
    /// vehicle scope of 0 or matching this vehicle's type, and DisplayNameArgs[1] equal to the
    /// selected slot type.
    /// </summary>
    public void ConfigureInventory() {
        ListData = new List<UIWorkshopView.ItemWithQuantity>();
        foreach(KeyValuePair<string, int> item in GameApi.Instance.Inventory) {
            if(item.Value <= 0) continue;

            if (item.Key.StartsWith("eq_")) {
                ItemDefinition def = GameMetaData.FindItem(item.Key);
                if(def == null) {
                    continue;
                }

                int scopeIndex = def.GetModifierValue("eqVehicle", 0);
                // Example: scope 2 passes only when Vehicle.Type is "vehicle_troops"; a type
                // missing from the array gives -1 and never matches a nonzero scope.
                if(scopeIndex != 0 && Array.IndexOf(VehicleTypeIndexes, Vehicle.Type) != scopeIndex) {
                    continue;
                }

                if (def.DisplayNameArgs[1] == (int) SelectingSlotType) {
                    ListData.Add(new UIWorkshopView.ItemWithQuantity(GameMetaData.FindItem(item.Key), item.Value));
                }
            }
        }

        ListData.Sort(SortItems);

        // Reassigning the data source and calling RecordsUpdated makes the list view read
        // RecordCount and its cells again.
        ListView.DataSource = this;
        ListView.RecordsUpdated();

        // Header text has three cases: no fitting items, an empty slot to fill, or the fitted item
        // to replace, shown in its rarity color together with DisplayNameArgs[0].
        if(ListData.Count == 0) {
            InventoryLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.select_no_items",
                GarnetecLocalization.GetFormattedValue("ui.equipment.slot_" + (int)SelectingSlotType));
        } else if(string.IsNullOrEmpty(SelectingCurrentItem)) {
            InventoryLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.select_select",
                GarnetecLocalization.GetFormattedValue("ui.equipment.slot_" + (int)SelectingSlotType));
        } else {
            ItemDefinition item = GameMetaData.FindItem(SelectingCurrentItem);
            InventoryLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.select_replace", Colorize(item.DisplayName, RewardItem.RarityColors[item.DisplayNameArgs[2]]), item.DisplayNameArgs[0]);
        }
    }

    /// <summary>
    /// Wraps text in NGUI color markup: the hex color opens it and "[-]" closes it.
    /// </summary>
    public static string Colorize(string text, Color color) {
        return string.Format("[{0}]{1}[-]", color.ToHex(), text);
    }

    /// <summary>
    /// Called when a grid item is picked; the dialog gets both the picked key and the item now in
    /// the slot stored by OnSlotClicked.
    /// </summary>
    public void OnEquipmentSelected(string key) {
        SelectDialog.SlotIndex = SelectingSlotIndex;
        SelectDialog.SetItemReplace(key, Vehicle.GetItemAtSlot(SelectingSlotIndex));
        SelectDialog.GetComponent<UIView>().Show(false);
    }

    /// <summary>
    /// Grid rows, rounded up: 7 items in 3 columns give 3 rows, the last holding one item.
    /// </summary>
    public int RecordCount {
        get { return Mathf.CeilToInt((float)ListData.Count / Columns); }
    }

    public int CellHeight {
        get { return EquipmentCellHeight; }
    }

    public GameObject CellPrefab {
        get { return EquipmentCellPrefab; }
    }

    /// <summary>
    /// Row recordIndex shows items from recordIndex * Columns; with 7 items and 3 columns row 2
    /// starts at 6 and gets min(3, 1) = 1 item. A start outside the list gives an empty row.
    /// </summary>
    public void UpdateCell(GameObject go, int recordIndex) {
        UIEquipmentRow row = go.GetComponent<UIEquipmentRow>();

        int start = recordIndex * Columns;

        if(start >= 0 && start < ListData.Count) {
            row.SetItems(ListData.GetRange(start, Mathf.Min(Columns, ListData.Count - start)));
        } else {
            row.SetItems(new List<UIWorkshopView.ItemWithQuantity>());
        }
    }

    /// <summary>
    /// The key is read before the request, so the notification can still name the item once the
    /// slot is empty. On success the view returns to a rebuilt overview; on failure nothing changes
    /// here.
    /// </summary>
    public void RemoveEquipment(int slotIndex) {
        string key = Vehicle.GetItemAtSlot(slotIndex);
        UIViewManager.Instance.WatchRequest(GameApi.Instance.RemoveEquipment(Vehicle.Id, slotIndex))
            .OnFinished += success => {
                if(success) {
                    TabManager.ShowTab(0);
                    ConfigureOverview();

                    if(!string.IsNullOrEmpty(key)) {
                        ItemDefinition item = GameMetaData.FindItem(key);
                        if(item != null) {
                            UIViewManager.Instance.ShowNotification(
                                GarnetecLocalization.GetFormattedValue("ui.equipment.feedback_removed",
                                item.DisplayName));
                        }
                    }
                }
            };
    }

    /// <summary>
    /// Same flow as RemoveEquipment, but assigns key to the slot and names the assigned item in the
    /// notification.
    /// </summary>
    public void ReplaceEquipment(int slotIndex, string key) {
        UIViewManager.Instance.WatchRequest(GameApi.Instance.AssignEquipment(Vehicle.Id, slotIndex, key))
            .OnFinished += success => {
                if(success) {
                    TabManager.ShowTab(0);
                    ConfigureOverview();

                    ItemDefinition item = GameMetaData.FindItem(key);
                    if(item != null) {
                        UIViewManager.Instance.ShowNotification(
                            GarnetecLocalization.GetFormattedValue("ui.equipment.feedback_assigned",
                            item.DisplayName));
                    }
                }
            };
    }
}
