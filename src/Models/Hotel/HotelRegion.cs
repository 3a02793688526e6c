/*
 * Holds a city and a country with the number of hotels found there.
 */
namespace TorvoNex.Models.Hotel
{
    public class HotelRegion
    {
        public string City { get; set; }
        public string Country { get; set; }

        public int HotelCount { set; get; }

    }
}
