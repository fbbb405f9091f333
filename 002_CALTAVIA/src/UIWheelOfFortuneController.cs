/*
 * Chooses where the wheel should stop from the configured slot enums, then starts the spin.
 * Primary slots lie 45 degrees apart on the outer wheel and secondary slots 120 degrees apart on
 * the inner wheel. A random offset keeps the stop inside the slot rather than on its edge. It can
 * also swap the inner wheel's sprite between two sprite names.
 */
using UnityEngine;

public class UIWheelOfFortuneController : MonoBehaviour {

    public WheelSlotsPrimary TargetPrimary;
    public WheelSlotsSecondary TargetSecondary;

    public UIWheelOfFortune Wheel;

    private float GetPrimaryAngle(WheelSlotsPrimary target)
    {
        switch (target)
        {
            case WheelSlotsPrimary.Ammo: return 0f;
            case WheelSlotsPrimary.Cash: return 45f;
            case WheelSlotsPrimary.Drugs: return 90f;
            case WheelSlotsPrimary.Cache: return 135f;
            case WheelSlotsPrimary.Letter: return 180f;
            case WheelSlotsPrimary.Boost: return 225f;
            case WheelSlotsPrimary.Credits: return 270f;
            case WheelSlotsPrimary.Documents: return 315f;
            default: return 0f;
        }
    }

	public void SetHighstakesVisual(bool activate)
	{
		// Only the sprite name changes, and the secondary slot angles stay the same for either
		// picture.
		if (activate)
			Wheel.InnerWheel.spriteName = "rad_2_10_20_30";
		else
			Wheel.InnerWheel.spriteName = "rad_2_1_2_3";
	}

    private float GetSecondaryAngle(WheelSlotsSecondary target)
    {
        switch (target)
        {
            case WheelSlotsSecondary.Multiplier1: return 0f;
            case WheelSlotsSecondary.Multiplier2: return 120f;
            case WheelSlotsSecondary.Multiplier3: return 240f;
            default: return 0f;
        }
    }

    [ContextMenu("Execute")]
    public void Execute()
    {
        // The offset stays 10..35 degrees into the 45 degree slot, so Cash lands between 55 and
        // 80. The secondary offset of 10..110 stays inside its 120 degree slot.
        float primaryAngle = GetPrimaryAngle(TargetPrimary) + Random.Range(10f, 35f);
        float secondaryAngle = GetSecondaryAngle(TargetSecondary) + Random.Range(10f, 110f);

        Wheel.OuterTargetAngle = primaryAngle;
        Wheel.InnerTargetAngle = secondaryAngle;

        Wheel.Spin();
    }
}
