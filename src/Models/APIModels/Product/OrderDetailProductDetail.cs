/*
 * Describes one product record inside an order detail reply: text fields, stock, normal and real
 * price, points, weight, three numeric flags and a photo path object.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class OrderDetailProductDetail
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
        public long Weight { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft stores a JObject or JArray for structured JSON and a
        /// plain boxed value for a string or number; readers must check the runtime type.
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
