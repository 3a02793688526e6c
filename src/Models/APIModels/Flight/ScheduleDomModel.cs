/*
 * Request models for a flight schedule search. ScheduleClass is a plain request whose client ID
 * always comes from Constants and whose adult count starts at one, and a list of departure IDs
 * assigned to it is flattened into one comma-separated field. SearchDomestic carries the same
 * search fields under clearer names, plus display helpers marked JsonIgnore that derive a logo
 * address, airline name, passenger total and date label from the search values.
 */
namespace TorvoNex.Models.APIModels.Flight
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using TorvoNex.Models.Flight;
    using TorvoNex.Services;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public class ScheduleClass
    {
        /// <summary>
        /// Get-only, so it is always written from Constants.ClientId on serialization and any
        /// client_id in incoming JSON is not stored.
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId => Constants.ClientId;

        [JsonProperty("ac")]
        public string Ac { get; set; }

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

        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime? ReturnDate { get; set; }

        /// <summary>
        /// Starts at 1, so a search built without setting it asks for one adult.
        /// </summary>
        [JsonProperty("adt")]
        public long Adt { get; set; } = 1;

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("selectedIDdep")]
        public string SelectedIDdep { get; set; }

        [JsonProperty("selectedIDret")]
        public string SelectedIDRet { get; set; }

        /// <summary>
        /// Write-only helper: assigning a list joins it with commas into SelectedIDdep, e.g.
        /// ["A1","B2"] gives "A1,B2" and an empty list gives "". Assigning null throws from
        /// string.Join. Having no getter, it is not written to JSON.
        /// </summary>
        public List<string> SelectedIdsDep
        {
            set => SelectedIDdep = string.Join(",", value);
        }
    }

    public class SearchDomestic
    {
        /// <summary>
        /// These four fields are omitted from the JSON when null instead of being written as null.
        /// </summary>
        [JsonProperty("acDep", NullValueHandling = NullValueHandling.Ignore)]
        public string AcDep { get; set; }

        [JsonProperty("acRet", NullValueHandling = NullValueHandling.Ignore)]
        public string AcRet { get; set; }

        [JsonProperty("selectedIDdep",NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDdep { get; set; }

        [JsonProperty("selectedIDret",NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDret { get; set; }

        /// <summary>
        /// OrgAir and DesAir carry no JSON attributes, so they are serialized under their property
        /// names along with the request fields.
        /// </summary>
        public Airport OrgAir { get; set; }
        public Airport DesAir { get; set; }

        /// <summary>
        /// Places AirlineCode into a fixed image address template; a null code leaves that slot
        /// empty.
        /// </summary>
        [JsonIgnore]
        public string AirlineLogo =>
            string.Format("https://www.gstatic.com/flights/airline_logos/70px/{0}.png", AirlineCode);

        /// <summary>
        /// Takes the Name of the first Constants.AirlineNames entry whose Code equals AirlineCode,
        /// using an ordinal, case-sensitive comparison, and falls back to the code itself when that
        /// Name is null.
        /// </summary>
        [JsonIgnore]
        public string AirlineName =>
            Constants.AirlineNames.FirstOrDefault(x => x.Code.Equals(AirlineCode)).Name ?? AirlineCode;

        /// <summary>
        /// Sum of the three counts, e.g. 2 adults, 1 child and 1 infant give 4.
        /// </summary>
        [JsonIgnore]
        public long PsgrCount => Adult + Child + Infant;

        /// <summary>
        /// One-way shows only the departure date as dd MMM yy in the current culture. Any other
        /// mode adds a newline and the return date, and a null ReturnDate leaves that second line
        /// empty.
        /// </summary>
        [JsonIgnore]
        public string DepDateLabel
            => Flight == FlightModes.OneWay? string.Format("{0}", DepartDate.ToString("dd MMM yy")) : string.Format("{0}\n{1}"
                , DepartDate.ToString("dd MMM yy")
                , ReturnDate?.ToString("dd MMM yy"));

        /// <summary>
        /// ID of client
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        /// <summary>
        /// Code of airlines. e.g:ID-JT
        /// </summary>
        [JsonProperty("ac")]
        public string AirlineCode { get; set; }

        /// <summary>
        /// Code of origin airport. e.g: CGK (Jakarta)
        /// </summary>
        [JsonProperty("org")]
        public string Origin { get; set; }

        /// <summary>
        /// Code of destination airport. e.g: DPS (Bali)
        /// </summary>
        [JsonProperty("des")]
        public string Destination { get; set; }

        /// <summary>
        /// One way or return
        /// </summary>
        [JsonProperty("flight")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FlightModes Flight { get; set; }

        /// <summary>
        /// Departing date from origin. e.g: 2018-10-21
        /// </summary>
        [JsonProperty("tgl_dep")]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime DepartDate { get; set; }

        /// <summary>
        /// Returning date from destination. e.g: 2018-10-28
        /// </summary>
        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime? ReturnDate { get; set; }

        /// <summary>
        /// Adult passenger counts
        /// </summary>
        [DefaultValue(1)]
        [JsonProperty("adt", DefaultValueHandling = DefaultValueHandling.Populate)]
        public long Adult { get; set; } = 1;

        /// <summary>
        /// Child passenger counts
        /// </summary>
        [JsonProperty("chd")]
        [DefaultValue(0)]
        public long Child { get; set; }

        /// <summary>
        /// Infant passenger counts
        /// </summary>
        [JsonProperty("inf")]
        [DefaultValue(0)]
        public long Infant { get; set; }

        /// <summary>
        /// Cabin class
        /// </summary>
        [JsonProperty("cabin",NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        [DefaultValue((string) null)]
        public CabinClass? Cabin { get; set; }
    }
}
