using System.Collections.Generic;

namespace CALTAVIA.Network.Requests
{
    /// <summary>
    /// Recycle equipment request.
    /// </summary>
    public class RecycleEquipment : AbstractRequest
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name='key'>Item key.</param>
        public RecycleEquipment(string key)
        {
            // A single key is wrapped as a count-1 dictionary so both constructors send the same
            // shape.
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict[key] = 1;
            Params["dict"] = dict;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name='dict'>Items to be recycled.</param>
        public RecycleEquipment(Dictionary<string, int> dict)
        {
            // Maps each item key to the quantity to recycle; it is passed as given.
            Params["dict"] = dict;
        }

        /// <summary>
        /// Server action name shared by both constructors.
        /// </summary>
        public string action { get { return "equipmentRecycle"; } }
    }
}
