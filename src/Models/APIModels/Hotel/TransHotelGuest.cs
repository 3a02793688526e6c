using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Hotel
{
    /// <summary>
    /// The guest a transaction was booked for (hotel_guest). Type is the passenger type code, such
    /// as "adt".
    /// </summary>
    public class TransHotelGuest
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
