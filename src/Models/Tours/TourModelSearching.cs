/*
 * Top-level shape of a tour search response: a status block and the matching TourDetail entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.Tours
{
	public class TourModelSearching
	{
		[JsonProperty("status")]
		public TourSearchingStatus Status { get; set; }

		[JsonProperty("details")]
		public List<TourDetail> Details { get; set; }
	} 
}
