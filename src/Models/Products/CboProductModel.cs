/*
 * Shapes a product-list response for Newtonsoft.Json: a status block and a list of Product
 * entries, each carrying a list of ProductPrice packages. Each JsonProperty attribute binds a JSON
 * key to a differently named property, so a property can be renamed freely, while editing the key
 * string changes which JSON field it reads.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.Products
{
	public class CboProductModel
    {
		[JsonProperty("status")]
		public ProductRespStatus Status { get; set; }

		[JsonProperty("details")]
		public List<Product> Details { get; set; }
	}

	public class Product
	{
		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("nama_produk")]
		public string Name { get; set; }

		[JsonProperty("harga")]
		public long PriceTag { get; set; }

		[JsonProperty("manfaat")]
		public string Advantage { get; set; }

		[JsonProperty("deskripsi")]
		public string Description { get; set; }

		[JsonProperty("deskripsi_pendek")]
		public string ShortDescription { get; set; }

		[JsonProperty("images")]
		public List<string> Images { get; set; }

		[JsonProperty("testimoni_id")]
		public long TestimoniId { get; set; }

		[JsonProperty("izin_label")]
		public string AutoritiesLabel { get; set; }

		[JsonProperty("backdrop")]
		public string Watermark { get; set; }

		[JsonProperty("youtube_video_id")]
		public string YoutubeVideoId { get; set; }
        [JsonProperty("harga_paket")]
        public List<ProductPrice> ProductPrices { get; set; }

        /// <summary>
        /// These three properties carry no attribute, so Json.NET matches them only by their own
        /// names; when the response lacks such keys they keep their defaults (false and null) until
        /// other code fills them.
        /// </summary>
        public bool CheckedEnable { get; set; }
        public string Link { get; set; }
        public List<ProductTestimoni> Testimonies { get; set; }
        /// <summary>
        /// Rebuilt on every read by plain concatenation; a null YoutubeVideoId is treated as empty,
        /// giving a URL with an empty id segment instead of an exception.
        /// </summary>
        public string VideoThumbnail
        {
            get
            {
                return "https://img.youtube.com/vi/" + this.YoutubeVideoId + "/0.jpg";
            }
        }
    }

    public class ProductPrice
    {
        [JsonProperty("harga")]
        public long Price { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
    }
    public class ProductRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
