/*
 * Describes the hotel detail response. HotelDetailsRoot echoes the search parameters and nests
 * HotelDetails, which holds the hotel's HotelData, its facility, policy and image lists, and the
 * bookable HotelRoom entries. Each HotelRoom derives its display prices from price and
 * EstimationPrice. RealPrice picks the lower usable amount, and PriceCoret supplies the original
 * price as text only when that lower amount applies.
 */
using Newtonsoft.Json;
using TorvoNex.Services;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorvoNex.Models.APIModels.Hotel
{
    public class HotelDetailsRoot
    {
        [JsonProperty("selectedID")]
        public string SelectedId { get; set; }
        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }
        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }
        [JsonProperty("des")]
        public string Destination { get; set; }
        [JsonProperty("room")]
        public long Room { get; set; }
        [JsonProperty("adt")]
        public long Adult { get; set; }
        [JsonProperty("chd")]
        public long Child { get; set; }
        [JsonProperty("details")]
        public HotelDetails Details { get; set; }
    }

    public class HotelDetails
    {
        [JsonProperty("data")]
        public HotelData Data { get; set; }

        [JsonProperty("fasilitas")]
        public List<string> Fasilitas { get; set; }

        [JsonProperty("rooms")]
        public List<HotelRoom> Rooms { get; set; }

        [JsonProperty("policy")]
        public List<string> Policy { get; set; }

        [JsonProperty("images")]
        public List<string> Images { get; set; }

        [JsonProperty("promo")]
        public string Promo { get; set; }
    }

    public class HotelData
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Rating is text here, unlike the numeric rating in HotelInfo.
        /// </summary>
        [JsonProperty("rating")]
        public string Rating { get; set; }

        [JsonProperty("rooms")]
        public string Rooms { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("website")]
        public object Website { get; set; }
    }

    public class HotelRoom
    {
        [JsonProperty("characteristic")]
        public string Characteristic { get; set; }

        [JsonProperty("bed")]
        public string Bed { get; set; }

        [JsonProperty("board")]
        public string Board { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("nta")]
        public double Nta { get; set; }

        [JsonProperty("selectedIDroom")]
        public string SelectedIDroom { get; set; }

        [JsonProperty("EstimationPrice")]
        public double EstimationPrice { get; set; }

        /// <summary>
        /// EstimationPrice is used only when it is above 1 and below Price. With Price 500000 and
        /// EstimationPrice 450000 this returns 450000. An estimate of 0, 1 or 520000 returns
        /// 500000.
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

        /// <summary>
        /// Uses the same test as RealPrice, so it is non-empty exactly when RealPrice differs from
        /// Price. Price is formatted as id-ID currency, and the Rp symbol is replaced with IDR and
        /// a space. When the test fails it returns an empty string, not null.
        /// </summary>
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
    }
}
