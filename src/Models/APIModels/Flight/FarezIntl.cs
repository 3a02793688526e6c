/*
 * Request body for an international fare query: client ID, airline codes, route, trip mode, travel
 * dates, passenger counts, the selected departure and return option IDs and an optional cabin.
 * FlightModes and CabinClass are written as their names by StringEnumConverter, and both dates go
 * through YMDDateTimeConverter.
 */
namespace TorvoNex.Models.APIModels.Flight
{
    using System;
    using System.ComponentModel;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    public class FarezIntl
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("acDep")]
        public string AcDep { get; set; }

        [JsonProperty("acRet")]
        public string AcRet { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("flight")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FlightModes Flight { get; set; }

        [JsonProperty("tgl_dep")]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime DepartDate { get; set; }

        /// <summary>
        /// A null ReturnDate is left out of the JSON entirely rather than written as null.
        /// </summary>
        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime? ReturnDate { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("selectedIDdep")]
        public string SelectedIDdep { get; set; }

        [JsonProperty("selectedIDret")]
        public string SelectedIDret { get; set; }
        
        /// <summary>
        /// A null Cabin is likewise omitted; a set value is written as its enum name.
        /// </summary>
        [JsonProperty("cabin", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        [DefaultValue((string)null)]
        public CabinClass? Cabin { get; set; }
    }
}
