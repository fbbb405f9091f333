/*
 * Picks a target slot on each of the wheel's two rings, turns each slot into an angle with a
 * random offset, hands both angles to the wheel and starts the spin. It can also swap the inner
 * ring's sprite between two visual variants.
 */
using UnityEngine;

public class UIWheelOfFortuneController : MonoBehaviour {

    public WheelSlotsPrimary TargetPrimary;
    public WheelSlotsSecondary TargetSecondary;

    public UIWheelOfFortune Wheel;

    /// <summary>
    /// Outer ring slots sit 45 degrees apart in enum order, starting from 0 for Ammo.
    /// </summary>
    private float GetPrimaryAngle(WheelSlotsPrimary target) {
        switch (target) {
            case WheelSlotsPrimary.Ammo:
                return 0f;
            case WheelSlotsPrimary.Cash:
                return 45f;
            case WheelSlotsPrimary.Drugs:
                return 90f;
            case WheelSlotsPrimary.Cache:
                return 135f;
            case WheelSlotsPrimary.Letter:
                return 180f;
            case WheelSlotsPrimary.Boost:
                return 225;
            case WheelSlotsPrimary.Credits:
                return 270f;
            case WheelSlotsPrimary.Documents:
                return 315f;
        }
        return 0f;
    }

    public void SetHighstakesVisual(bool activate) {
        if (activate) {
            Wheel.InnerWheel.spriteName = "rad_2_10_20_30";
        } else {
            Wheel.InnerWheel.spriteName = "rad_2_1_2_3";
        }
    }

    /// <summary>
    /// Inner ring slots sit 120 degrees apart, so three slots cover the full circle.
    /// </summary>
    private float GetSecondaryAngle(WheelSlotsSecondary target) {
        switch (target) {
            case WheelSlotsSecondary.Multiplier1:
                return 0f;
            case WheelSlotsSecondary.Multiplier2:
                return 120f;
            case WheelSlotsSecondary.Multiplier3:
                return 240f;
        }
        return 0f;
    }

    [ContextMenu("Execute")]
    public void Execute() {
        // The random offset places the result inside the slot rather than on its edge. For
        // example, Cash gives 45 plus a value from 10 to 35, which lands between 55 and 80.
        float outerRotationTarget = GetPrimaryAngle(TargetPrimary) + Random.Range(10f, 35f);
        // The inner offset of 10 to 110 stays below the 120-degree slot spacing. For example,
        // Multiplier2 gives an angle between 130 and 230.
        float innerRotationTarget = GetSecondaryAngle(TargetSecondary) + Random.Range(10f, 110f);

        Wheel.OuterTargetAngle = outerRotationTarget;
        Wheel.InnerTargetAngle = innerRotationTarget;

        // Both target angles must be assigned before Spin is called.
        Wheel.Spin();
    }
}
