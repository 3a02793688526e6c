/*
 * An ObservableCollection of airports that also carries a long and a short name; bound views are
 * told when airports are added or removed.
 */
using System.Collections.ObjectModel;

namespace TorvoNex.Models.Flight
{
    public class AirportGrouped : ObservableCollection<Airport>
    {
        public string LongName { set; get; }
        public string ShortName { set; get; }
    }
}
