/*
 * Builds the static in-memory lists that screens bind to: menu tiles, leader profiles, agenda
 * events, picture links, flight sort and transit filters, and popular station codes. Several lists
 * are read by position or by Id in other classes, so their order and Ids must stay in step with
 * those readers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TorvoNex.Models.Academy;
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
        /// <summary>
        /// This list starts empty, and the static constructor does not fill it.
        /// </summary>
        public static List<ProductTestimoni> TestimoniZennora = new List<ProductTestimoni>();

        /// <summary>
        /// As a static constructor, this runs once, before the first use of any DummyData static
        /// member. An exception thrown here would make every later access fail with a
        /// TypeInitializationException. AssociateMenus' Ids 0 to 5 index the six-entry Pages array
        /// in TabAssociatePageViewModel, so a seventh menu needs a seventh page there.
        /// </summary>
        static DummyData()
        {
            // TravelMenuPageViewModel routes by position: 0 flight, 1 hotel, 2 train.
            DashboardMenus = new List<MenuCircle>
            {
                new MenuCircle { Id = 0, Title = "Pesawat", Description = "Pesan tiket pesawat domestik dan intl", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_planes.png" },
                new MenuCircle { Id = 1, Title = "Hotel", Description = "Pesan kamar hotel", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_hotels.png" },
                new MenuCircle { Id = 2, Title = "Kereta", Description = "Transaksi kereta api dan railink", Color = Color.FromHex("#E4E8F0"), Icon = "ic_menu_trains.png" },
            };

            // LeaderListPageViewModel exposes this list as it is. A leader without media has empty
            // Photos and Videos lists rather than null ones, so views can enumerate them safely.
            Leaders = new List<Leader>
            {
                new Leader { Name = "Hendra", Full_Name = "Hendra Wijaya", City = "Surabaya", Level = "Diamond", Badge = "Top Leader 2023", Profesion = "Pengusaha Travel",
                    Avatar = "https://img.torvonex.example/leaders/hendra.jpg", Story = "Memulai dari satu agen kecil, kini membina lebih dari 300 agen di Jawa Timur.",
                    Photos = new List<string> { "https://img.torvonex.example/leaders/hendra-1.jpg", "https://img.torvonex.example/leaders/hendra-2.jpg" },
                    Videos = new List<string> { "tvx-hendra01" } },
                new Leader { Name = "Maya", Full_Name = "Maya Kartika Sari", City = "Bandung", Level = "Platinum", Badge = "Leader Wanita Terbaik", Profesion = "Ibu Rumah Tangga",
                    Avatar = "https://img.torvonex.example/leaders/maya.jpg", Story = "Berjualan tiket dari rumah sambil mengurus keluarga, lalu membangun jaringan di Jawa Barat.",
                    Photos = new List<string> { "https://img.torvonex.example/leaders/maya-1.jpg" },
                    Videos = new List<string> { "tvx-maya01", "tvx-maya02" } },
                new Leader { Name = "Rudi", Full_Name = "Rudi Hartono", City = "Medan", Level = "Gold", Badge = "Pendatang Baru", Profesion = "Karyawan Swasta",
                    Avatar = "https://img.torvonex.example/leaders/rudi.jpg", Story = "Menjalankan usaha tiket sepulang kerja dan mencapai level Gold dalam setahun.",
                    Photos = new List<string>(), Videos = new List<string>() },
            };

            // CBOAgendaPageViewModel returns this list. Each Date is built without a DateTimeKind,
            // so TzLabel is the only place the zone appears. Coordinates are strings, and each
            // MapsUrl repeats the same coordinates.
            CBOAgendas = new List<CBOAgenda>
            {
                new CBOAgenda { Description = "Seminar Sukses Bisnis Travel", City = "Jakarta", PlaceName = "Hotel Mulia Senayan", Address = "Jl. Asia Afrika, Senayan",
                    Date = new DateTime(2030, 5, 16, 9, 0, 0), TzLabel = "WIB", Latitude = "-6.2187", Longitude = "106.8021",
                    ImageCover = "https://img.torvonex.example/agenda/seminar-jakarta.jpg", MapsUrl = "https://maps.example/?q=-6.2187,106.8021" },
                new CBOAgenda { Description = "Pelatihan Agen Baru", City = "Makassar", PlaceName = "Gedung Graha Pena", Address = "Jl. Urip Sumoharjo No. 20",
                    Date = new DateTime(2030, 6, 20, 13, 0, 0), TzLabel = "WITA", Latitude = "-5.1402", Longitude = "119.4468",
                    ImageCover = "https://img.torvonex.example/agenda/pelatihan-makassar.jpg", MapsUrl = "https://maps.example/?q=-5.1402,119.4468" },
            };

            // CBOMotivasiPageViewModel wraps each link in its own item, so this order is the order
            // shown.
            Motivasi_All = new List<string>
            {
                "https://img.torvonex.example/motivasi/1.jpg",
                "https://img.torvonex.example/motivasi/2.jpg",
                "https://img.torvonex.example/motivasi/3.jpg",
                "https://img.torvonex.example/motivasi/4.jpg",
            };

            // TabHomePage's slide menu (HomeSlideMenu): the home page's own tiles, as a list.
            SlideLeftMenus = new List<MenuCircle>
            {
                new MenuCircle { Id = 0, Title = "E-Kit", Description = "Materi pemasaran agen", Icon = "ic_ekit.png" },
                new MenuCircle { Id = 1, Title = "CBO Academy", Description = "Belajar bisnis travel", Icon = "ic_cboacad.png" },
                new MenuCircle { Id = 2, Title = "Produk", Description = "Produk untuk dijual", Icon = "ic_products.png" },
                new MenuCircle { Id = 3, Title = "Travel", Description = "Pesawat, hotel dan kereta", Icon = "ic_flight_hotel.png" },
                new MenuCircle { Id = 4, Title = "Contact Us", Description = "Hubungi layanan pelanggan", Icon = "ic_call_center.png" },
            };

            // TabAssociatePageViewModel routes by Id.
            AssociateMenus = new List<MenuCircle>
            {
                new MenuCircle { Id = 0, Title = "Point", Description = "Perolehan point bulanan" },
                new MenuCircle { Id = 1, Title = "Genealogi", Description = "Jaringan associate anda" },
                new MenuCircle { Id = 2, Title = "Referal", Description = "Referal dan presenter" },
                new MenuCircle { Id = 3, Title = "Point Reward", Description = "Tukar point dengan hadiah" },
                new MenuCircle { Id = 4, Title = "Kode Etik", Description = "Kode etik associate" },
                new MenuCircle { Id = 5, Title = "Bonus", Description = "Bonus bulanan" },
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

            // Read by position: 0 every ticket, 1 with transit, 2 direct; all selected, as entry 0
            // is selected only when every other entry is.
            TransitFilters = new List<AirlineFilter>
            {
                new AirlineFilter { Name = AppResource.LabelAll, IsSelected = true },
                new AirlineFilter { Name = AppResource.LabelTransit, IsSelected = true },
                new AirlineFilter { Name = "Langsung", IsSelected = true },
            };

            // FlightTravelers starts empty; nothing in this constructor adds to it.
            FlightTravelers = new List<FlightTraveler>();

            // TabHomePage's Achievement row; a tapped picture opens PhotoViewSlider at its index.
            Achievements = new List<string>
            {
                "https://img.torvonex.example/achievements/top-agent.jpg",
                "https://img.torvonex.example/achievements/bali-trip.jpg",
                "https://img.torvonex.example/achievements/award-night.jpg",
            };
            // Codes of the stations the station picker shows under "Populer", in this order.
            PopularSatationList = new List<string> { "GMR", "BD", "YK", "SGU" };
        }
    }
}
