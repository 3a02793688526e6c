/*
 * Maps the JSON reply to an add-to-cart request: the shared product status block plus details
 * holding one product count.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class AddToCartModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public AddCartDetails Details { get; set; }
    }

    public class AddCartDetails
    {
        [JsonProperty("total_product")]
        public long TotalProduct { get; set; }
    }
}
