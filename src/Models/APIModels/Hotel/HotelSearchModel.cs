/*
 * Defines the JSON shapes for hotel search. HotelSearchQuery is the outgoing request, and
 * HotelSearchModel, HotelReportModel and HotelDetailModel each pair a shared HotelResponseStatus
 * with their own details payload. Wire names come from the JsonProperty attributes, so renaming a
 * C# property leaves the format unchanged, while editing an attribute string changes what is sent
 * or filled. HotelCity feeds the query: its Id is sent as the des field next to client_id and the
 * guest and room counts.
 */
using Newtonsoft.Json;
using TorvoNex.Services;
using System;
using System.Collections.Generic;

namespace TorvoNex.Models.APIModels.Hotel
{
    public class HotelSearchModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public HotelResponseDetails Details { get; set; }
    }
    /// <summary>
    /// Only Id is read by code shown here; HotelSearchQuery sends it as des.
    /// </summary>
    public class HotelCity
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }
    }
    public class HotelReportModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public List<HotelReportDetail> Details { get; set; }
    }

    /// <summary>
    /// One element of the report list, filled by Newtonsoft.Json from snake_case keys.
    /// </summary>
    public class HotelReportDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("hotel_id")]
        public long HotelId { get; set; }

        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }

        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }

        [JsonProperty("adt")]
        public long Adult { get; set; }

        [JsonProperty("chd")]
        public long Child { get; set; }

        [JsonProperty("inf")]
        public long Infant { get; set; }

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
        /// <summary>
        /// Computed from the dates, not read from JSON. Convert.ToInt64 rounds to the nearest whole
        /// day, with ties going to the even number: 14:00 on the 1st to 12:00 on the 3rd is about
        /// 1.92 days, giving 2, and exactly 2.5 days gives 2.
        /// </summary>
        public long Nights => System.Convert.ToInt64((this.Checkout - this.Checkin).TotalDays);
    }

    public class HotelSearchQuery
    {
        /// <summary>
        /// Has no setter, so it is written on serialization but never filled when reading.
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId => Constants.ClientId;
        /// <summary>
        /// With no JsonProperty it is written under the name City as a nested object. Destination
        /// reads City.Id, so City must be set before serializing or that getter throws.
        /// </summary>
        [JsonRequired]
        public HotelCity City { get; set; }
        [JsonProperty("des")]
        public string Destination => this.City.Id;
        [JsonProperty("checkin")]
        [JsonRequired]
        public DateTimeOffset Checkin { get; set; }
        [JsonProperty("checkout")]
        [JsonRequired]
        public DateTimeOffset Checkout { get; set; }
        /// <summary>
        /// Adult and Room default to 1 and Child to 0, so a query given only a city and dates asks
        /// for one adult in one room.
        /// </summary>
        [JsonProperty("adt")]
        public long Adult { get; set; } = 1;
        [JsonProperty("chd")]
        public long Child { get; set; }
        [JsonProperty("room")]
        public long Room { get; set; } = 1;

        /// <summary>
        /// These optional strings use NullValueHandling.Ignore, so a null value leaves the key out
        /// of the request instead of sending null.
        /// </summary>
        [JsonProperty("room_type", NullValueHandling = NullValueHandling.Ignore)]
        public string RoomType { get; set; }

        /// <summary>
        /// HotelResponseDetails also carries a next string of the same name.
        /// </summary>
        [JsonProperty("next", NullValueHandling = NullValueHandling.Ignore)]
        public string Next { get; set; }
        [JsonProperty("keyword", NullValueHandling = NullValueHandling.Ignore)]
        public string Keyword { get; set; }

        [JsonProperty("sort_by", NullValueHandling = NullValueHandling.Ignore)]
        public string SortBy { get; set; }
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }
    }


    public class HotelDetailModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public HotelDetailsRoot Details { get; set; }
    }
}
