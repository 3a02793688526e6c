using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Hotel
{
    /// <summary>
    /// One booked room in a transaction's hotel_rooms list. Unlike HotelRoom in the detail
    /// response, it carries a name and no price or room id.
    /// </summary>
    public class RespHotelRoom
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("bed")]
        public string Bed { get; set; }

        [JsonProperty("board")]
        public string Board { get; set; }
    }
}
