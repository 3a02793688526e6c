/*
 * Holds the contact name, phone and email for a flight booking.
 */
namespace TorvoNex.Models.Flight
{
    public class FlightContact
    {
        public string Name { set; get; }
        public string Phone { set; get; }
        public string Email { set; get; }
    }
}
