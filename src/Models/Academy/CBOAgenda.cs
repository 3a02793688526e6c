/*
 * Holds the details of one agenda event: a description, the place and address, the date,
 * coordinates kept as strings, a cover image, a maps link and a time-zone label.
 */
using System;
namespace TorvoNex.Models.Academy
{
    public class CBOAgenda
    {
        public string Description { get; set; }

        public string City { get; set; }

        public string Address { get; set; }

        public DateTime Date { get; set; }

        public string Longitude { get; set; }

        public string Latitude { get; set; }

        public string ImageCover { get; set; }

        public string MapsUrl { get; set; }

        public string PlaceName { get; set; }

        public string TzLabel { get; set; }
    }
}
