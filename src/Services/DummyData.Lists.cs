using System.Collections.Generic;
using System.Collections.ObjectModel;
using TorvoNex.Models.Dashboard;
using TorvoNex.Models.Flight;
using TorvoNex.Models.Products;
using TorvoNex.Resources;
using Xamarin.Forms;

namespace TorvoNex.Services
{
    /// <summary>
    /// Fills the shared lists before any screen reads them.
    /// </summary>
    public partial class DummyData
    {
        public static List<ProductTestimoni> TestimoniZennora = new List<ProductTestimoni>();

        static DummyData()
        {
            // TravelMenuPageViewModel routes by position: 0 flight, 1 hotel, 2 train.
            DashboardMenus = new List<MenuCircle>
            {
                new MenuCircle { Id = 0, Title = "Pesawat", Description = "Pesan tiket pesawat domestik dan intl", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_planes.png" },
                new MenuCircle { Id = 1, Title = "Hotel", Description = "Pesan kamar hotel", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_hotels.png" },
                new MenuCircle { Id = 2, Title = "Kereta", Description = "Transaksi kereta api dan railink", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_trains.png" },
            };

            // In the order of FlightSearchResultViewModel.TicketSortir's cases; the first is selected.
            TicketSortBy = new ObservableCollection<AirlineFilter>
            {
                new AirlineFilter { Name = AppResource.SortByLowerPrice, IsSelected = true },
                new AirlineFilter { Name = AppResource.SortByHigherPrice },
                new AirlineFilter { Name = "Berangkat Paling Awal" },
                new AirlineFilter { Name = "Berangkat Paling Akhir" },
                new AirlineFilter { Name = "Tiba Paling Awal" },
                new AirlineFilter { Name = "Tiba Paling Akhir" },
                new AirlineFilter { Name = "Durasi Tersingkat" },
                new AirlineFilter { Name = "Durasi Terlama" },
            };

            // Read by position: 0 every ticket, 1 with transit, 2 direct.
            TransitFilters = new List<AirlineFilter>
            {
                new AirlineFilter { Name = AppResource.LabelAll, IsSelected = true },
                new AirlineFilter { Name = AppResource.LabelTransit },
                new AirlineFilter { Name = "Langsung" },
            };

            FlightTravelers = new List<FlightTraveler>();

            // Codes of the stations the station picker shows under "Populer", in this order.
            PopularSatationList = new List<string> { "GMR", "BD", "YK", "SGU" };
        }
    }
}
