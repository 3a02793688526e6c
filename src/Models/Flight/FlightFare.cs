/*
 * Holds an estimated price, a price, a class name and an availability count for a flight fare.
 */
namespace TorvoNex.Models.Flight
{
    public class FlightFare
    {
        public long EstimationPrice { set; get; }
        public long Price { set; get; }
        public string Class { set; get; }
        public long Available { set; get; }

    }
}
