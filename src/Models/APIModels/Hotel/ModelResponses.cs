/*
 * Describes the hotel search result and the status block that every hotel response shares.
 * HotelResponseDetails echoes the query and carries a list of HotelItem entries plus a next value.
 * Each HotelItem applies the same RealPrice and PriceCoret rule as HotelRoom, so both give
 * identical results for the same numbers. HotelResponseStatus holds a code, a confirm string and a
 * list of messages.
 */
using Newtonsoft.Json;
using TorvoNex.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
namespace TorvoNex.Models.APIModels.Hotel
{
    public class HotelResponseDetails
    {
        [JsonProperty("des")]
        public string Des { get; set; }
        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }
        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }
        [JsonProperty("room")]
        public long Room { get; set; }
        [JsonProperty("adt")]
        public long Adt { get; set; }
        [JsonProperty("chd")]
        public long Chd { get; set; }
        [JsonProperty("jml")]
        public long Jml { get; set; }
        [JsonProperty("next")]
        public string Next { get; set; }
        [JsonProperty("hotels")]
        public List<HotelItem> Hotels { get; set; }
    }

    public class HotelItem
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("star")]
        public int Star { get; set; }

        [JsonProperty("kurs")]
        public string Kurs { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }
        /// <summary>
        /// Reads EstimationPrice, which is declared further down. The test matches
        /// HotelRoom.RealPrice, so keeping the two identical keeps list and detail prices
        /// consistent.
        /// </summary>
        public double RealPrice
        {
            get
            {
                if (EstimationPrice > 1 && EstimationPrice < Price)
                    return EstimationPrice;
                else
                    return Price;
            }
        }

        public string PriceCoret
        {
            get
            {
                if (EstimationPrice > 1 && EstimationPrice < Price)
                    return Price.ToString("C", CultureInfo.GetCultureInfo("id-ID")).Replace("Rp", "IDR ");
                else
                    return "";
            }
        }

        /// <summary>
        /// nta is text here but a double in HotelRoom.
        /// </summary>
        [JsonProperty("nta")]
        public string Nta { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }
        public string Thumb => "http://" + Image;

        [JsonProperty("selectedID")]
        public string SelectedId { get; set; }

        [JsonProperty("EstimationPrice")]
        public double EstimationPrice { get; set; }
    }
    public class HotelResponseStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// A list here, while the login StatusClass reads message as an array.
        /// </summary>
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
