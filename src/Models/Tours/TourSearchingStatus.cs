/*
 * Status block of a tour search response: a numeric code, a confirm string and a list of message
 * strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.Tours
{
	public class TourSearchingStatus
	{
		[JsonProperty("code")]
		public long Code { get; set; }

		[JsonProperty("confirm")]
		public string Confirm { get; set; }

		[JsonProperty("message")]
		public List<string> Message { get; set; }
	} 
}
