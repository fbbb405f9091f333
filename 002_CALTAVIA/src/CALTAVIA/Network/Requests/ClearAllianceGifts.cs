/*
 * Clears several alliance gifts at once, passing the full id array under "ids".
 */
namespace CALTAVIA.Network.Requests {
    public class ClearAllianceGifts : AbstractRequest
    {
        public string action
        {
            get
            {
                return "giftClear";
            }
        }

        public ClearAllianceGifts(string[] ids)
        {
            Params["ids"] = ids;
        }
    }
}
