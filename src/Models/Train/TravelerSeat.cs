/*
 * Links one FlightTraveler to a chosen seat: wagon number and class, seat id and Seat object, a
 * selection flag and a PosY value.
 */
using TorvoNex.Models.Flight;

namespace TorvoNex.Models.Train
{
    public class TravelerSeat
    {
        public FlightTraveler Traveler { get; set; }
        public int WagonNumber { get; set; }
        public string SeatId { get; set; }
        public string WagonClass { get; set; }
        public bool IsSelected { get; set; }
        public Seat Seat { get; set; }
        public double PosY { get; set; }
    }
}
