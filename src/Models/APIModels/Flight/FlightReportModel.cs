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

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("total_fare")]
        public double TotalFare { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// Time limit of an unissued booking; may be null once issued.
        /// </summary>
        [JsonProperty("expired")]
        public DateTimeOffset? Expired { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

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
    /// Commission split: "commission" of a transaction (nrc, np, fsb, member) and
    /// "transaction_commission" of a booking, which adds id, airlines_booking_id, nra, pusat,
    /// upline, share and the dates. The shared keys are those of TrainReportCommission; np is a
    /// number in one and text ("0.00000") in the other, and is kept as text.
    /// </summary>
    public class TransactionCommission : TrainReportCommission
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }

        [JsonProperty("airlines_booking_id", NullValueHandling = NullValueHandling.Ignore)]
        public long AirlinesBookingId { get; set; }

        [JsonProperty("created_at", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? CreatedAt { get; set; }

        [JsonProperty("updated_at", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? UpdatedAt { get; set; }

        /// <summary>
        /// The member's own commission, shown as KOMISI (PulsaCommission.Dt and HotelCommission.Dt
        /// play the same role).
        /// </summary>
        public long Dt => Member;
    }
}
