/*
 * Pairs an airline name with a selection flag, for filtering by airline.
 */
namespace TorvoNex.Models.Flight
{
    public class AirlineFilter
    {
        public string Name { set; get; }
        public bool IsSelected { set; get; }
    }
}
