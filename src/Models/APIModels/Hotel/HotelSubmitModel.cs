/*
 * Describes the booking response. HotelBookingModel pairs the shared HotelResponseStatus with
 * HotelBookingDetails, which carries stay dates, guest counts, fares and a nested HotelInfo for
 * the booked hotel. Newtonsoft.Json fills every field from snake_case keys, and HotelInfo.Rating
 * is the only value computed locally.
 */
using Newtonsoft.Json;
using System;

namespace TorvoNex.Models.APIModels.Hotel
{
    public class HotelBookingModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public HotelBookingDetails Details { get; set; }
    }

    public class HotelBookingDetails
    {
        /// <summary>
        /// Id is a string here, whereas the report and transaction models read their id as long.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("hotel_id")]
        public long HotelId { get; set; }

        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }

        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }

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

        /// <summary>
        /// pr is read as long here but as double in the report and transaction models.
        /// </summary>
        [JsonProperty("pr")]
        public long Pr { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("nta")]
        public double Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("hotel")]
        public HotelInfo Hotel { get; set; }
    }

    public class HotelInfo
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("hotel_city_id")]
        public string HotelCityId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Holds the rating exactly as it arrives; Rating below rounds it for display.
        /// </summary>
        [JsonProperty("rating")]
        public double RawRating { get; set; }

        /// <summary>
        /// Convert.ToInt32 rounds to nearest, with ties going to even: 3.5 gives 4, 4.5 gives 4 and
        /// 4.4 gives 4.
        /// </summary>
        public int Rating => System.Convert.ToInt32(RawRating);

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft stores whatever token arrives, such as a string or null,
        /// without converting it.
        /// </summary>
        [JsonProperty("website")]
        public object Website { get; set; }

        [JsonProperty("url_image")]
        public string UrlImage { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }
    }

}
