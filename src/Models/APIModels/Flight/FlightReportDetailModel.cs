namespace TorvoNex.Models.APIModels.Flight
{
    using Newtonsoft.Json;
    using TorvoNex.Models.Flight;
    using TorvoNex.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Reply of /airlines/reports/detail; the path to the transaction is details.transactions
    /// (one object, not a list).
    /// </summary>
    public class FlightReportDetailModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public FlightReportDetails Details { get; set; }
    }

    public class FlightReportDetails
    {
        [JsonProperty("transactions")]
        public ReportTransaction Transactions { get; set; }
    }

    /// <summary>
    /// One flight transaction in full: the report row's fields plus buyer, bookings (one per
    /// airline booking, each with its itineraries) and passengers.
    /// </summary>
    public class ReportTransaction : FlightReportItem
    {
        /// <summary>
        /// The contact of the booking: name, email, phone (bound by name, as in FlightContact).
        /// </summary>
        [JsonProperty("buyer")]
        public FlightContact Buyer { get; set; }

        [JsonProperty("booking")]
        public List<ReportBooking> Booking { get; set; }

        [JsonProperty("passengers")]
        public List<ReportPassenger> Passengers { get; set; }
    }

    /// <summary>
    /// One airline booking of a transaction: its legs.
    /// </summary>
    public class ReportBooking
    {
        [JsonProperty("itineraries")]
        public List<ReportItinerary> Itineraries { get; set; }
    }

    /// <summary>
    /// One flown leg of a booking.
    /// </summary>
    public class ReportItinerary
    {
        [JsonProperty("pnr")]
        public string Pnr { get; set; }

        /// <summary>
        /// "d" for a departing leg, "r" for a return leg.
        /// </summary>
        [JsonProperty("depart_return_id")]
        public string DepartReturnId { get; set; }

        [JsonProperty("flight_number")]
        public string FlightNumber { get; set; }

        [JsonProperty("class")]
        public string Class { get; set; }

        /// <summary>
        /// Airport codes of departure and arrival.
        /// </summary>
        [JsonProperty("std")]
        public string Std { get; set; }

        [JsonProperty("sta")]
        public string Sta { get; set; }

        [JsonProperty("etd")]
        public DateTimeOffset Etd { get; set; }

        [JsonProperty("eta")]
        public DateTimeOffset Eta { get; set; }

        /// <summary>
        /// Not in the reply: the price and commission of this leg, for the detail page to fill.
        /// </summary>
        public double TotalPrice { get; set; }
        public TransactionCommission Commission { get; set; }

        /// <summary>
        /// The airline code is the first two characters of FlightNumber, e.g. "QG681" gives "QG".
        /// </summary>
        public string AirlineCode =>
            FlightNumber != null && FlightNumber.Length >= 2 ? FlightNumber.Substring(0, 2) : FlightNumber;

        public string AirlineLogo => $"https://www.gstatic.com/flights/airline_logos/70px/{AirlineCode}.png";

        /// <summary>
        /// Falls back to the raw code when the looked-up name is null.
        /// </summary>
        public string AirlineName =>
            Constants.AirlineNames.FirstOrDefault(x => x.Code.Equals(AirlineCode)).Name ?? AirlineCode;
    }

    public class ReportPassenger
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        /// <summary>
        /// Title, first and last name joined by spaces, skipping empty parts, e.g.
        /// "MR Test Passenger".
        /// </summary>
        public string FullName =>
            string.Join(" ", new[] { Title, FirstName, LastName }.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
    }
}
