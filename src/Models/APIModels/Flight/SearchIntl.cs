/*
 * Describes a flight search request serialized to JSON. It carries the route, dates, passenger
 * counts and optional cabin and selection fields, and dates are written as year-month-day only.
 * Several properties are marked JsonIgnore and exist only inside the app.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TorvoNex.Models.Flight;

namespace TorvoNex.Models.APIModels.Flight
{
    public class SearchIntl
    {
        /// <summary>
        /// The NullValueHandling.Ignore properties are left out of the JSON entirely while they are
        /// null, instead of being sent as null.
        /// </summary>
        [JsonProperty("acDep", NullValueHandling = NullValueHandling.Ignore)]
        public string AcDep { get; set; }

        [JsonProperty("acRet", NullValueHandling = NullValueHandling.Ignore)]
        public string AcRet { get; set; }

        [JsonProperty("selectedIDdep", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDdep { get; set; }

        [JsonProperty("selectedIDret", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDret { get; set; }

        /// <summary>
        /// The airport objects are never serialized. Only the Origin and Destination codes travel
        /// in the JSON.
        /// </summary>
        [JsonIgnore]
        public Airport OrgAir { get; set; }
        [JsonIgnore]
        public Airport DesAir { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }


        /// <summary>
        /// JsonIgnore takes precedence over JsonProperty, so AirlineCode is neither written nor
        /// read despite the "ac" name.
        /// </summary>
        [JsonIgnore]
        [JsonProperty("ac")]
        public string AirlineCode { get; set; }

        [JsonProperty("org")]
        public string Origin { get; set; }

        [JsonProperty("des")]
        public string Destination { get; set; }

        /// <summary>
        /// The enum is sent as its member name rather than its number.
        /// </summary>
        [JsonProperty("flight")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FlightModes Flight { get; set; }

        [JsonProperty("tgl_dep")]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime DepartDate { get; set; }

        /// <summary>
        /// A one-way search leaves this null, so "tgl_ret" is omitted from the JSON.
        /// </summary>
        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime? ReturnDate { get; set; }

        /// <summary>
        /// The adult count starts at 1 through the initializer. The DefaultValue attributes only
        /// affect Json.NET when a DefaultValueHandling setting uses them.
        /// </summary>
        [JsonProperty("adt")]
        [System.ComponentModel.DefaultValue(1)]
        public long Adult { get; set; } = 1;

        [JsonProperty("chd")]
        [System.ComponentModel.DefaultValue(0)]
        public long Child { get; set; }

        [JsonProperty("inf")]
        [System.ComponentModel.DefaultValue(0)]
        public long Infant { get; set; }

        [JsonProperty("cabin", NullValueHandling = NullValueHandling.Ignore)]
        [System.ComponentModel.DefaultValue(null)]
        [JsonConverter(typeof(StringEnumConverter))]
        public CabinClass? Cabin { get; set; }

        [JsonIgnore]
        public string ScheduleRaw { get; set; }

    }

    /// <summary>
    /// Formats dates as year-month-day only, so the time of day is not written.
    /// </summary>
    internal class YMDDateTimeConverter : IsoDateTimeConverter
    {
        public YMDDateTimeConverter()
        {
            DateTimeFormat = "yyyy-MM-dd";
        }
    }
}
