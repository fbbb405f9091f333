/*
 * Draws one cell in an equipment grid: level, icon, a quality-coloured background, a count bar and
 * how many copies are selected for recycling. A click passes the item key to the nearest parent
 * workshop view, or else to a vehicle equipment view.
 */
using System;
using UnityEngine;

public class UIEquipmentEntry : MonoBehaviour
{
    public UISprite     Icon;
    public UISprite     BarFill;
    public UILabel      BarLabel;
    public UILabel      LevelLabel;
    public UILabel      RecycleLabel;
    public Color[]      QualityColors;
    public GameObject Recycle;

    ItemDefinition      Def;
    UISprite            Background;

    void Start()
    {
        Background = GetComponent<UISprite>();
    }

    public void SetItem(ItemDefinition def, int count, int recycle = 0)
    {
        // The count shown is what remains after the recycle selection; for example, 5 owned with 2
        // selected shows 3.
        int value = count - recycle;
        Def = def;

        LevelLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.level.short", def.DisplayNameArgs[0]);
        if (10.Equals(def.DisplayNameArgs[0]))
        {
            BarFill.fillAmount = 1;
            BarLabel.text = value.ToString();
        }
        else
        {
            // The bar fills toward 2, so 1 gives 0.5. A count of 3 is capped at a full bar but
            // still reads "3 / 2".
            BarFill.fillAmount = Mathf.Min(value / 2f, 1);
            BarLabel.text = value + " / 2";
        }

        Icon.spriteName = def.SpriteName;

        // The background is fetched here as well, in case SetItem runs before Start.
        if (Background == null)
        {
            Background = GetComponent<UISprite>();
        }
        if (Background != null)
        {
            Background.color = QualityColors[Convert.ToInt32(def.DisplayNameArgs[2])];
        }
        if (recycle > 0)
        {
            Recycle.SetActive(true);
            RecycleLabel.text = GarnetecLocalization.GetFormattedValue("ui.equipment.selected", recycle);
        }
        else
        {
            Recycle.SetActive(false);
        }
    }

    public void HandleClick()
    {
        UIVehicleEquipmentView vehicleEV = null;
        UIWorkshopView workshopV = null;
        // The workshop view is checked first; with neither parent view present, a click does
        // nothing.
        if ((workshopV = gameObject.GetComponentInParent<UIWorkshopView>()) != null)
        {
            workshopV.OnEquipmentSelected(Def.Key);
        }
        else if ((vehicleEV = gameObject.GetComponentInParent<UIVehicleEquipmentView>()) != null)
        {
            vehicleEV.OnEquipmentSelected(Def.Key);
        }
    }
}
