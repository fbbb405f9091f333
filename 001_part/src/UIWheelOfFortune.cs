/// <summary>
/// Slot choices for the outer and inner rings of the wheel.
/// </summary>
public enum WheelSlotsPrimary { Ammo, Cash, Drugs, Cache, Letter, Boost, Credits, Documents }

public enum WheelSlotsSecondary { Multiplier1, Multiplier2, Multiplier3 }
