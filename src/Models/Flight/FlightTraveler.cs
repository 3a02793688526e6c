/*
 * Holds the details of one traveler for a booking: title, age group, identity and contact data,
 * nationality, and passport validity. It also has seat and wagon fields for train bookings. The
 * Ages enum is also used by FlightFareDetail.
 */
using System;
using Newtonsoft.Json;
using TorvoNex.Services;

namespace TorvoNex.Models.Flight
{
    public class FlightTraveler
    {
        public int Title { set; get; }
        public int Index { set; get; }
        public Ages Age { set; get; }
        public int Id { set; get; }
        public string Name { set; get; }
        public string IdNo { set; get; }
        public int SelectedNat { set; get; }
        public int SelectedPassNat { set; get; }
        public Constants.Nationality PassCountry { set; get; }
        public string Phone { set; get; }
        public string Nip { set; get; }
        public string WorkUnit { set; get; }
        public DateTime Birthday { set; get; }
        /// <summary>
        /// Defaults to one year after the moment the object is created, so it changes with the
        /// creation time unless it is set.
        /// </summary>
        public DateTime PassValidity { set; get; } = DateTime.Now.AddYears(1);
        public string Uid { set; get; }
        /*
         * Extra require for train
         */
        public string TrainWagonKode { set; get; }
        public string TrainSeatNo { set; get; }
        public string TrainWagonNO { set; get; }
        public string TrainSeatId { set; get; }
        /// <summary>
        /// Nationality uses Constants.Nationality, while SelectedNat and SelectedPassNat hold plain
        /// integer selections next to it.
        /// </summary>
        public Constants.Nationality Nationality { set; get; }

        public enum Ages
        {
            Adult,
            Child,
            Infant
        }
    }
}
