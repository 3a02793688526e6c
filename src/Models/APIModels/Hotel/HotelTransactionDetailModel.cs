/*
 * Describes the response for one hotel transaction. HotelTransDetailModel wraps
 * HotelReportDetails, whose transactions key holds a single HotelReportTransactions object rather
 * than a list. That object repeats the stay, guest and fare fields of the report list and adds
 * commission, booked rooms, guest, guest note and voucher as nested objects, all filled by
 * Newtonsoft.Json.
 */
using Newtonsoft.Json;
using TorvoNex.Services;
using System;
using System.Collections.Generic;

namespace TorvoNex.Models.APIModels.Hotel
{
    public class HotelTransDetailModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public HotelReportDetails Details { get; set; }
    }

    public class HotelReportDetails
    {
        /// <summary>
        /// Mapped to one object despite the plural key, so a JSON array here makes deserialization
        /// throw.
        /// </summary>
        [JsonProperty("transactions")]
        public HotelReportTransactions Transactions { get; set; }
    }

    public class HotelReportTransactions
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }

        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }
        /// <summary>
        /// Computed from the dates, not read from JSON, and rounded to the nearest day with ties to
        /// even. For example, 14:00 on the 10th to 12:00 on the 12th is about 1.92 days, which
        /// gives 2.
        /// </summary>
        public long Nights => System.Convert.ToInt64((this.Checkout - this.Checkin).TotalDays);
        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("room")]
        public long Room { get; set; }

        [JsonProperty("total_fare")]
        public double TotalFare { get; set; }

        [JsonProperty("nta")]
        public double Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pr")]
        public double Pr { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("hotel_name")]
        public string HotelName { get; set; }

        [JsonProperty("commission")]
        public HotelCommission Commission { get; set; }

        /// <summary>
        /// Stays null if the response omits hotel_rooms.
        /// </summary>
        [JsonProperty("hotel_rooms")]
        public List<RespHotelRoom> HotelRooms { get; set; }

        [JsonProperty("hotel_guest")]
        public TransHotelGuest HotelGuest { get; set; }

        [JsonProperty("guest_note")]
        public string GuestNote { get; set; }

        [JsonProperty("voucher")]
        public HotelVoucher Voucher { get; set; }
    }

}
