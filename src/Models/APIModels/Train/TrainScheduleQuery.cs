/*
 * Holds the parameters of a train schedule search, written to JSON with Newtonsoft.Json: route
 * codes, trip mode, travel dates, passenger counts, chosen stations and selected schedule IDs.
 */
using Newtonsoft.Json;
using TorvoNex.Models.APIModels.Flight;
using System;

namespace TorvoNex.Models.APIModels.Train
{
    public class TrainScheduleQuery
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        /// <summary>
        /// StringEnumConverter writes the TripModes member name as a string instead of its number.
        /// </summary>
        [JsonProperty("trip")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public TripModes Trip { get; set; }

        [JsonProperty("tgl_dep")]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTimeOffset TglDep { get; set; }

        /// <summary>
        /// The null-ignore setting drops tgl_ret from the JSON when no return date is set.
        /// </summary>
        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTimeOffset? TglRet { get; set; }

        /// <summary>
        /// Adt starts at 1, so a new query counts one adult; TotalPsgr then adds Adt, Chd and Inf,
        /// e.g. 2 + 1 + 1 = 4.
        /// </summary>
        [JsonProperty("adt")]
        public long Adt { get; set; } = 1;

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        public long TotalPsgr => Adt + Chd + Inf;

        /// <summary>
        /// These station properties have no attribute, so Newtonsoft includes them as OriginStation
        /// and DestinationStation when serializing.
        /// </summary>
        public Models.Train.TrainStation OriginStation { get; set; }
        public Models.Train.TrainStation DestinationStation { get; set; }

        /// <summary>
        /// Both selected IDs are dropped from the JSON while null.
        /// </summary>
        [JsonProperty("selectedIDdep", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDDep { get; set; }

        [JsonProperty("selectedIDret", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDRet { get; set; }
    }
}
