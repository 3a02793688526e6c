/*
 * Plain data holder for one hotel: descriptive text, a whole-number Price, a Stars rating, image
 * and amenity strings, and a list of Room entries.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace TorvoNex.Models.Hotel
{
    public class Hotel
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public long Price { get; set; }
        public List<string> Images { get; set; }
        public int Stars { get; set; }
        public List<string> Amenities { get; set; }
        public List<Room> Rooms { get; set; }
    }
    
}
