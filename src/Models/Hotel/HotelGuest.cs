/*
 * Counts adult and child guests and rooms for a hotel search, as plain integers with no limits
 * enforced.
 */
namespace TorvoNex.Models.Hotel
{
    public class HotelGuest
    {

        public int GuestAdult { get; set; }
        public int GuestChild { get; set; }
        /// <summary>
        /// //////total of room
        /// </summary>
        public int Room { set; get; }

    }
}
