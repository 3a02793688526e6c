/*
 * Tour category as an id and name; TourDetail.IsUmra compares the id.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.Tours
{
	public class TourType
	{
		[JsonProperty("id")]
		public string Id { get; set; }

		[JsonProperty("name")]
		public string Name { get; set; }
	}
}
