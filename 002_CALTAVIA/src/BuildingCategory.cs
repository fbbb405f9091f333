/*
 * Enumerates eleven building categories, from MainBuilding to EquipmentFactory.
 */
using UnityEngine;

public enum BuildingCategory
{
    MainBuilding,
    Lodging,
    Traps,
    Transfer,
    Boosts,
    Resource,
    Vehicles,
    Other,
    Research,
    HeroRecovery,
    EquipmentFactory,
}
