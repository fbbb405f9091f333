/*
 * Builds a renameVehicle request that carries the vehicle's numeric id and the new name in the
 * vehicleId and name parameters.
 */
using CALTAVIA.Network.Messages;

namespace CALTAVIA.Network.Requests
{
    public class RenameVehicle : AbstractRequest
    {
        public RenameVehicle(long vehicleId, string name)
        {
            Params["vehicleId"] = vehicleId;
            Params["name"] = name;
        }

        public string action
        {
            get { return "renameVehicle"; }
        }
    }
}
