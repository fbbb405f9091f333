/*
 * Draws one equipment slot of a vehicle. Configure looks the vehicle up by id and shows either the
 * installed item or an empty slot, which is marked free or locked by level. UpdateBoostedState
 * then tints the category label while a boost runs and schedules itself to switch back when the
 * boost expires.
 */
using UnityEngine;
using System;
using CALTAVIA.Network.Objects;
public class UIEquipmentSlot : MonoBehaviour
{
    public UISprite Icon;
    public UISprite Level;
    public UILabel LockedLabel;
    public UILabel LevelLabel;
    public UILabel CategoryLabel;
    public Color[] QualityColors;
    public Color BoostedColor;
    public Color DefaultColor;
    long VehicleId;
    public int SlotIndex;

    private ItemDefinition Def;
    private UISprite Background;
    private BuildingInstance Vehicle;

    void Start()
    {
        Background = GetComponent<UISprite>();
    }

    public void Configure(long vehicleId)
    {
        VehicleId = vehicleId;
        GameApi api = GameApi.Instance;
        Vehicle = api.GetAllVehicles().Find((BuildingInstance b) => b != null && b.Id == vehicleId);
        if (Vehicle != null) {
            string item = Vehicle.GetItemAtSlot(SlotIndex);
            if (item == null) {
                SetItem(null);
            } else {
                SetItem(GameMetaData.FindItem(item));
            }
        } else {
            SetItem(null);
        }
    }
 
    void SetItem(ItemDefinition def)
    {
        GameApi api = GameApi.Instance;
        // Fetched here too, because Configure can run before Start has set it.
        if (Background == null) {
            Background = GetComponent<UISprite>();
        }
        Def = def;
        if (def != null) {
            // Display argument 0 is shown as the level, and argument 2 picks the quality color.
            LevelLabel.text = def.DisplayNameArgs[0].ToString();
            Icon.spriteName = def.SpriteName;
            Level.gameObject.SetActive(true);
            LockedLabel.gameObject.SetActive(false);
            if (Background != null) {
                Background.color = QualityColors[Convert.ToInt32(def.DisplayNameArgs[2])];
            }
        } else {
            Level.gameObject.SetActive(false);
            int unlockLevel = api.GetEquipmentSlotUnlockLevel(SlotIndex);
            if (Background != null) {
                // An empty slot is free once the vehicle level reaches the unlock level, for
                // example a level 5 vehicle with unlock level 5. Otherwise, or when no vehicle is
                // found, the slot turns red and shows the unlock level.
                if (Vehicle != null && Vehicle.Level >= unlockLevel) {
                    Background.color = QualityColors[0];
                    LockedLabel.gameObject.SetActive(false);
                } else {
                    LockedLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.error_slot_locked", unlockLevel);
                    LockedLabel.gameObject.SetActive(true);
                    Background.color = Color.red;
                }
            }
            // Without an item, the icon falls back to the slot type name in lower case, prefixed
            // with icon_.
            Icon.spriteName = "icon_" + api.GetEquipmentSlotType(SlotIndex).ToString().ToLower();
        }
        CategoryLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.slot_" + (int)api.GetEquipmentSlotType(SlotIndex));
        
        UpdateBoostedState();
    }

    public void UpdateBoostedState()
    {
        float timeLeft = 0;
        long now = GameApi.Instance.GetServerTime();
        BuildingInstance instance = GameApi.Instance.GetAllVehicles().Find((BuildingInstance b) => b != null && b.Id == VehicleId);
        if (instance != null) {
            long endTime = instance.GetBoosted(SlotIndex);
            if (endTime > now) {
                // Times are in milliseconds; an end 90000 ms after now gives 90 s left.
                timeLeft = (endTime - now) / 1000f;
            }
			DisableLogging.Logger.Log(string.Format("vehicle {0}, index {1} boost expires in {2} s", VehicleId, SlotIndex, timeLeft));
        }
		if (IsInvoking("UpdateBoostedState")) {
			CancelInvoke("UpdateBoostedState");
		}
		if (timeLeft > 0) {
			CategoryLabel.color = BoostedColor;
			// A single call scheduled for the moment the boost ends restores DefaultColor, so no
			// polling is needed.
			Invoke("UpdateBoostedState", timeLeft);
		} else {
			CategoryLabel.color = DefaultColor;
		}
    }
}
