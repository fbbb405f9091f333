/*
 * Builds a getResourceTransferInfo request. The target player id is stored in Params under the key
 * "id".
 */
namespace CALTAVIA.Network.Requests
{
    public class GetResourceTransferInfo : AbstractRequest
    {
        public GetResourceTransferInfo(long targetPlayerId)
        {
            this.Params["id"] = targetPlayerId;
        }

        public string action
        {
            get { return "getResourceTransferInfo"; }
        }
    }
}
