using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Hotel
{
    /// <summary>
    /// The guest a transaction was booked for (hotel_guest).
    /// </summary>
    public class TransHotelGuest
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
