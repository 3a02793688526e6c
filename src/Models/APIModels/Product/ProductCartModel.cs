/*
 * Maps a cart listing reply: the shared status block and a details object wrapping the list of
 * carts under the "carts" key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class ProductCartModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ProductCartDetails Details { get; set; }
    }

    public class ProductCartDetails
    {
        [JsonProperty("carts")]
        public List<ProductCart> Carts { get; set; }
    }
}
