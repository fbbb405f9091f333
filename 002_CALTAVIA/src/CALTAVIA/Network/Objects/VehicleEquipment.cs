/*
 * Describes one piece of vehicle equipment by key and boost, plus the slot kinds it can occupy,
 * with NONE at -1.
 */
using UnityEngine;
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Objects
{
    public class VehicleEquipment
    {
        public string Key;
        public long Boost;
    }

    public enum EquipmentSlotType
    {
        NONE = -1,
        Engine,
        Armor,
        Tires,
        Trunk
    }
}
