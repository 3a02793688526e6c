/*
 * Json.NET reads an airport from JSON, where "id" fills Code and the short keys "t" and "g" fill
 * Latitude and Longitude. Distance and IsDefault have no JSON name and are meant to be set by
 * code.
 */
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace TorvoNex.Models.Flight
{
    public class Airport
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("city")]
        public string City { get; set; }
        [JsonProperty("id")]
        public string Code { get; set; }
        [JsonProperty("country")]
        public string Country { get; set; }
        [JsonProperty("t")]
        public double Latitude { get; set; }
        [JsonProperty("g")]
        public double Longitude { get; set; }
        public double Distance { set; get; }
        public bool IsDefault { set; get; }
    }
}
