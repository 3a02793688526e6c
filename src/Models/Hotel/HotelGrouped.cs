/*
 * An ObservableCollection of HotelCity items with a short and a long name; bound views are told
 * when items are added or removed.
 */
using System.Collections.ObjectModel;
using TorvoNex.Models.APIModels.Hotel;

namespace TorvoNex.Models.Hotel
{
    public class HotelGrouped : ObservableCollection<HotelCity>
    { 
        public string ShortName { set; get; }
        public string LongName { set; get; }

    }
}
