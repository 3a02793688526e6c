/*
 * One station read from JSON: name, code, coordinates, type, city and label.
 */
using System;
using Newtonsoft.Json;

namespace TorvoNex.Models.Train
{
    public class TrainStation
	{
        [JsonProperty("station_name")]
        public string StationName { get; set; }

        [JsonProperty("station_code")]
        public string StationCode { get; set; }

        [JsonProperty("business_lat")]
        public double BusinessLat { get; set; }

        [JsonProperty("business_long")]
        public double BusinessLong { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("city_name")]
        public string CityName { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        /// <summary>
        /// Distance has no attribute, so it is read only from a JSON key named Distance and
        /// otherwise stays 0 until other code sets it.
        /// </summary>
        public double Distance { get; set; }
    }
}
