/*
 * Holds a hotel room's name, description, price and list of image strings.
 */
using System.Collections.Generic;

namespace TorvoNex.Models.Hotel
{
    public class Room
    {
        public string Name { set; get; }
        public string Description { set; get; }
        public long Price { set; get; }
        public List<string> Images { set; get; }
    }
}
