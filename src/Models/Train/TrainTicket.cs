/*
 * One train ticket: times, stations, travel time, price, remaining count, vendor logo, train name
 * and class.
 */
using System;

namespace TorvoNex.Models.Train
{
    public class TrainTicket
    {
        public DateTime BoardingTime { get; set; }
        public DateTime DepartureTime { get; set; }

        public string BoardingStation { get; set; }
        public string DepartureStation { get; set; }
        public string TravelTime { get; set; }
        public long Price { get; set; }
        public int Remaining { get; set; }
        public string VendorLogo { get; set; }
        public string TrainName { get; set; }
        public Classes Class { get; set; }

        /// <summary>
        /// Members number 0 to 2 in this order, so an unset Class reads Economy.
        /// </summary>
        public enum Classes
        {
            Economy,
            Businesse,
            Executive,
        }
    }
}
