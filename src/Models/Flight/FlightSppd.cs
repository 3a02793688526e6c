/*
 * Holds an Sppd value together with a work description.
 */
namespace TorvoNex.Models.Flight
{
    public class FlightSppd
    {
        public string Sppd { set; get; }
        public string WorkDesc { set; get; }
    }
}
