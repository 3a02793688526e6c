/*
 * Static sample data for the app's models, held in shared lists, plus a generator that returns six
 * different amenity names chosen at random. The fields have no initializers here, so each stays
 * null until something assigns it. The class is partial, so other declarations of DummyData share
 * these same static fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TorvoNex.Models;
using TorvoNex.Models.Academy;
using TorvoNex.Models.Dashboard;
using TorvoNex.Models.Deposite;
using TorvoNex.Models.Flight;
using TorvoNex.Models.Hotel;
using TorvoNex.Models.PPOB;
using TorvoNex.Models.Products;
using TorvoNex.Models.Train;


namespace TorvoNex.Services {
    public partial class DummyData
    {
        /// <summary>
        /// Static fields are shared by every caller; a change made through one reference is seen by
        /// all.
        /// </summary>
        public static List<PPOBTransaction> PpobTransactions;
        public static List<Leader> Leaders;
        public static List<CBOAgenda> CBOAgendas;
        public static List<CBOTool> CBOToolsList;
        public static List<Room> RoomList;
        public static List<Hotel> HotelList;
        public static List<string> Achievements;
        public static List<string> Motivasi_All;
        public static List<HotelRegion> HotelReg;
        public static List<Rekening> DaftarRekening;
        public static List<CBOContent> AcademyContents;
        public static List<ProductTestimoni> Testimonies;
        public static List<ProductTestimoni> TestimoniAluze;
        public static List<ProductTestimoni> TestimoniBioce;
        public static List<ProductTestimoni> TestimoniElplus;
        public static List<ProductTestimoni> TestimoniAkuarine;
        public static List<ProductTestimoni> TestimoniVolare;
        public static List<ProductTestimoni> TestimoniDarling;
        public static List<ProductTestimoni> TestimoniTehAnugerah;
        public static List<PPOBMenu> PPOBmenuList;
        public static List<Seat> TrainSeats;
        public static List<Product> Products;
        public static List<string> PopularSatationList;
        public static List<FlightFareDetail> FlightFareDetails;
        public static List<FlightTraveler> FlightTravelers;
        public static List<SpecialOffer> SpecialOffers;
        public static List<MenuCircle> SlideLeftMenus;
        public static List<MenuCircle> AssociateMenus;
        public static List<MenuCircle> DashboardMenus;
        public static List<AirlineFilter> TransitFilters;

        /// <summary>
        /// These two use ObservableCollection, which raises change notifications when items are
        /// added or removed, unlike the plain List fields.
        /// </summary>
        public static ObservableCollection<AirlineFilter> TicketSortBy;
        public static ObservableCollection<AirlineFilter> AirlineFilters;
        public static List<TrainTicket> TrainTickets;
        

        /// <summary>
        /// Builds a fresh list of six distinct names from the eleven below on every call.
        /// </summary>
        public static List<string> AmenitiesGenerator()
        {
            List<string> amenities = new List<string>()
            {
                "AC",
                "Parking",
                "TV",
                "Swimming Pool",
                "WIFI",
                "Restaurant",
                "24H Front Desk",
                "Laundry",
                "Telephone",
                "Meeting Room",
                "Newspaper",
            };

            var randomList = new List<String>();
            Random r = new Random();
            // The loop ends only once six distinct names are accepted; this works because the pool
            // holds eleven distinct entries, more than six.
            while (randomList.Count < 6)
            {
                var amenity = amenities[r.Next(amenities.Count)];
                // Next(100) yields 0–99, so a draw passes the first test 80 times in 100; a name
                // already in the list is skipped, so drawing "TV" twice adds it once.
                if(r.Next(100)>=20 && randomList.IndexOf(amenity) < 0)
                {
                    randomList.Add(amenity);
                }
            }
            // Names come back in the order they were accepted, so the order is random too.
            return randomList;
        }
    }
}
