/*
 * Shapes a testimonial-list response for Newtonsoft.Json: a status block plus ProductTestimoni
 * entries whose JSON keys are mapped onto differently named properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.Products
{
	public class ProductTestimoniModel
	{
		[JsonProperty("status")]
		public TestiRespStatus Status { get; set; }

		[JsonProperty("details")]
		public List<ProductTestimoni> Details { get; set; }
	}

	public class ProductTestimoni
	{
		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("nama")]
		public string Name { get; set; }

		[JsonProperty("kota_asal")]
		public string City { get; set; }

		[JsonProperty("pesan")]
		public string Message { get; set; }

		[JsonProperty("judul")]
		public string Title { get; set; }

		[JsonProperty("avatar")]
		public string Avatar { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore makes Json.NET skip a JSON null here when reading, leaving the
        /// property at null, and omit the key when writing a null value.
        /// </summary>
        [JsonProperty("photo", NullValueHandling = NullValueHandling.Ignore)]

        public string LargePhoto { get; set; }

        [JsonProperty("youtube_video_id", NullValueHandling = NullValueHandling.Ignore)]
        public string YoutubeVideoId { get; set; }

        /// <summary>
        /// ProductId and Checked have no attribute, so they bind only to JSON keys with their own
        /// names and otherwise keep 0 and false.
        /// </summary>
        public int ProductId { get; set; }

        public string VideoThumbnail
        {
            get
            {
                return "https://img.youtube.com/vi/" + this.YoutubeVideoId + "/0.jpg";
            }
        }

        public bool Checked {  get; set;  }
    }

	public class TestiRespStatus
	{
		[JsonProperty("code")]
		public long Code { get; set; }

		[JsonProperty("confirm")]
		public string Confirm { get; set; }

		[JsonProperty("message")]
		public List<string> Message { get; set; }
	} 
}
