/*
 * One price line for a fare breakdown: an airline, a traveler age group, how many travelers and a
 * price.
 */
namespace TorvoNex.Models.Flight
{
    public class FlightFareDetail
    {
        public string Airline { set; get; }
        public FlightTraveler.Ages Age { set; get; }
        public int Quantity { set; get; }
        public long Price { set; get; }
    }
}
