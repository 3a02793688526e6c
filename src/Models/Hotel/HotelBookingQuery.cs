using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorvoNex.Models.APIModels.Hotel;

namespace TorvoNex.Models.Hotel
{
    /// <summary>
    /// Booking query sent as JSON; property names follow the JsonProperty keys, such as "adt" and
    /// "chd".
    /// </summary>
    public class HotelBookingQuery
    {
        ///destination query 
        [JsonProperty("des")]
        public string Destination { get; set; }
        /// Check in 
        [JsonProperty("checkin")]
        public DateTime Checkin { get; set; }
        /// Check out 
        [JsonProperty("checkout")]
        public DateTime Checkout { get; set; }
        /// ///total of adult Guest
        [JsonProperty("adt")]
        public long Adult { get; set; }
        /// ///total of child Guest
        [JsonProperty("chd")]
        public long Child { get; set; }
        /// ///total of room
        [JsonProperty("room")]
        public long Room { get; set; }
        /// ///Title of Guest
        [JsonProperty("title")]
        public string GuestTitle {
            // TitleIndex -1 gives an empty title, 0 gives "MR", and any other value gives "MRS";
            // reading the title back from JSON sets TitleIndex the same way.
            get {
                return TitleIndex == -1 ? "" : (TitleIndex == 0 ? "MR" : "MRS");
            }
            set { TitleIndex = value == "" ? -1 : (value == "MR" ? 0 : 1); }
        }
        [JsonProperty("name")]
        public string GuestName { get; set; }
        [JsonProperty("phone_number")]
        public string GuestPhone { get; set; }
        [JsonProperty("selected_id")]
        public string SelectedHotelId { get; set; }
        [JsonIgnore]
        public int TitleIndex { get; set; }
        /// Keys added by AddProp that have no property of their own; sent along with the others.
        [JsonExtensionData]
        private IDictionary<string, JToken> _extra;

        /// <summary>
        /// Merges one extra key through a string dictionary; Add throws ArgumentException if the
        /// key already exists, e.g. "des".
        /// </summary>
        public HotelBookingQuery AddProp(string key, string val)
        {
            var serializeData = JsonConvert.SerializeObject(this);
            var jsonObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(serializeData);
            jsonObj.Add(key, val);
            var serializeNewData = JsonConvert.SerializeObject(jsonObj);
            return JsonConvert.DeserializeObject<HotelBookingQuery>(serializeNewData);
        }
        /// <summary>
        /// Same merge for several keys; any key already present throws partway through the loop.
        /// </summary>
        public HotelBookingQuery AddProp(Dictionary<string, string> data)
        {
            var serializeData = JsonConvert.SerializeObject(this);
            var jsonObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(serializeData);
            foreach (var val in data)
            {
                jsonObj.Add(val.Key, val.Value);
            }

            var serializeNewData = JsonConvert.SerializeObject(jsonObj);
            return JsonConvert.DeserializeObject<HotelBookingQuery>(serializeNewData);
        }

        /// <summary>
        /// Adds "bed_1", "bed_2", ... in list order, and each selector needs a non-null Room. These
        /// keys exist only in the returned dictionary.
        /// </summary>
        public Dictionary<string, string> AddRoom(List<HotelRoomSelector> data)
        {
            var serializeData = JsonConvert.SerializeObject(this);
            var jsonObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(serializeData);
            for (var n = 0; n < data.Count; n++)
            {
                jsonObj.Add("bed_" + (n + 1), data[n].Room.SelectedIDroom);
            }
            return jsonObj;
        }
    }
}
