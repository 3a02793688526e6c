/*
 * Maps one product's details as they appear inside a cart reply. It holds stock, two prices, point
 * and weight values, three numeric state fields, and the nested photo path object that the product
 * list models also use.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class CartProductDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("specification")]
        public string Specification { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        [JsonProperty("normal_price")]
        public double NormalPrice { get; set; }

        [JsonProperty("real_price")]
        public double RealPrice { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        [JsonProperty("weight")]
        public double Weight { get; set; }

        /// <summary>
        /// Typed as object, so any JSON shape is accepted; Json.NET gives back a JToken for objects
        /// and arrays, or a primitive for plain values.
        /// </summary>
        [JsonProperty("term")]
        public object Term { get; set; }

        [JsonProperty("confirmed")]
        public long Confirmed { get; set; }

        [JsonProperty("open")]
        public long Open { get; set; }

        [JsonProperty("suspended")]
        public long Suspended { get; set; }

        [JsonProperty("photo_path")]
        public ProductPhotoPath PhotoPath { get; set; }
    }
}
