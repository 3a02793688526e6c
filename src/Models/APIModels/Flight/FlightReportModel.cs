namespace TorvoNex.Models.APIModels.Flight
{
    using Newtonsoft.Json;
    using TorvoNex.Models.APIModels.Train;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reply of /airlines/reports: one entry per flight transaction in the asked date range.
    /// </summary>
    public class FlightReportModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public List<FlightReportItem> Details { get; set; }
    }

    /// <summary>
    /// A flight transaction as the report list shows it. The detail reply's transaction
    /// (ReportTransaction) has the same fields plus buyer, bookings and passengers.
    /// </summary>
    public class FlightReportItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("total_fare")]
        public double TotalFare { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// Time limit of an unissued booking; may be null once issued.
        /// </summary>
        [JsonProperty("expired")]
        public DateTimeOffset? Expired { get; set; }

        /// <summary>
        /// E.g. "booking" (not yet issued) or "issued".
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("origin")]
        public string Origin { get; set; }

        [JsonProperty("destination")]
        public string Destination { get; set; }

        [JsonProperty("airlines_code")]
        public string AirlinesCode { get; set; }

        [JsonProperty("pnr")]
        public string Pnr { get; set; }

        [JsonProperty("commission")]
        public TransactionCommission Commission { get; set; }

        public string AirlineLogo => $"https://www.gstatic.com/flights/airline_logos/70px/{AirlinesCode}.png";

        /// <summary>
        /// The status as sent; the views upper-case it.
        /// </summary>
        public string StatusLabel => Status;

        /// <summary>
        /// True for a booking ("booking", any case) whose time limit has not passed: it can still
        /// be issued.
        /// </summary>
        public bool BookNowVisible =>
            string.Equals(Status, "booking", StringComparison.OrdinalIgnoreCase) && Expired > DateTimeOffset.Now;

        /// <summary>
        /// Time left until Expired while BookNowVisible, e.g. "2jam 45mnt" or "12mnt"; else "".
        /// </summary>
        public string TimeLeft
        {
            get
            {
                if (!BookNowVisible)
                    return "";
                var left = Expired.Value - DateTimeOffset.Now;
                var hours = (long)left.TotalHours;
                if (hours == 0)
                    return $"{left.Minutes}mnt";
                return left.Minutes == 0 ? $"{hours}jam" : $"{hours}jam {left.Minutes}mnt";
            }
        }

        /// <summary>
        /// List state, set by the report page: whether the row is expanded and the rotation of
        /// its chevron.
        /// </summary>
        public bool IsExpanded { get; set; }
        public double RotArrow { get; set; }
    }

    /// <summary>
    /// Commission split of a transaction (nrc, np, fsb, member), the keys of TrainReportCommission.
    /// </summary>
    public class TransactionCommission : TrainReportCommission
    {
        /// <summary>
        /// The member's own commission, shown as KOMISI (PulsaCommission.Dt and HotelCommission.Dt
        /// play the same role).
        /// </summary>
        public long Dt => Member;
    }
}
