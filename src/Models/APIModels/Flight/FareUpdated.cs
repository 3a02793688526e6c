/*
 * Models the JSON of an updated fare returned by the flight API, read with Newtonsoft.Json: a
 * status plus details that echo the route, dates and passenger counts and carry fare identifiers,
 * amounts and a schedule. The schedule splits into departure and return lists, and each option
 * holds its flight legs and fare classes. FareDetails adds computed members that pick an effective
 * fare identifier and a display price from the raw fields, and the two price members share one
 * condition so they agree.
 */
namespace TorvoNex.Models.APIModels.Flight
{
    using Newtonsoft.Json;

    public class FareUpdated
    {
        [JsonProperty("details")]
        public FareDetails Details { get; set; }

        [JsonProperty("status")]
        public StatusDom Status { get; set; }
    }

    public class FareDetails
    {
        [JsonProperty("acDep")]
        public string AcDep { get; set; }

        [JsonProperty("acRet")]
        public string AcRet { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("flight")]
        public string Flight { get; set; }

        [JsonProperty("tgl_dep")]
        public string TglDep { get; set; }

        [JsonProperty("tgl_ret")]
        public string TglRet { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("bookStat")]
        public string BookStat { get; set; }

        [JsonProperty("bookNote")]
        public string BookNote { get; set; }

        [JsonProperty("fare_id")]
        public string FareIDs { get; set; }

        [JsonProperty("trxId")]
        public string TrxId { get; set; }

        /// <summary>
        /// Falls back to TrxId when fare_id is null or empty, e.g. FareIDs "" and TrxId "T9" give
        /// "T9". It has no JsonIgnore, so serializing writes it out under the key FareID.
        /// </summary>
        public string FareID => string.IsNullOrEmpty(FareIDs) ? TrxId : FareIDs;

        [JsonProperty("TotalAmount")]
        public long TotalAmount { get; set; }

        [JsonProperty("NTA")]
        public long Nta { get; set; }

        [JsonProperty("schedule")]
        public FareSchedule Schedule { get; set; }

        [JsonProperty("EstimationPrice")]
        public double EstimationPrice { get; set; }

        /// <summary>
        /// Uses EstimationPrice only when it is above zero and below TotalAmount, otherwise
        /// TotalAmount. The conditional is typed double, and Convert.ToInt64 rounds to the nearest
        /// whole number with halves going to even: EstimationPrice 950000.6 with TotalAmount
        /// 1000000 gives 950001, while EstimationPrice 0 or 1200000 gives 1000000.
        /// </summary>
        [JsonIgnore]
        public long RealPrice => System.Convert.ToInt64((EstimationPrice > 0 && EstimationPrice < TotalAmount)? EstimationPrice : TotalAmount);

        /// <summary>
        /// Same test as RealPrice, so it is true exactly when RealPrice comes from EstimationPrice
        /// rather than TotalAmount.
        /// </summary>
        [JsonIgnore]
        public bool CoretVisible => EstimationPrice > 0 && EstimationPrice < TotalAmount;
    }

    public class FareSchedule
    {
        [JsonProperty("departure")]
        public System.Collections.Generic.List<UpdatedFareObj> Departure { get; set; }

        [JsonProperty("return")]
        public System.Collections.Generic.List<UpdatedFareObj> Return { get; set; }
    }

    public class UpdatedFareObj
    {
        [JsonProperty("ac", NullValueHandling = NullValueHandling.Ignore)]
        public string Ac { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null for these non-nullable bool and long fields
        /// is skipped on read, leaving false or 0 instead of failing, and null strings are left out
        /// on write.
        /// </summary>
        [JsonProperty("food", NullValueHandling = NullValueHandling.Ignore)]
        public bool Food { get; set; }

        [JsonProperty("tax", NullValueHandling = NullValueHandling.Ignore)]
        public bool Tax { get; set; }

        [JsonProperty("baggage", NullValueHandling = NullValueHandling.Ignore)]
        public string Baggage { get; set; }

        [JsonProperty("durasi", NullValueHandling = NullValueHandling.Ignore)]
        public long Durasi { get; set; }

        [JsonProperty("Flights")]
        public System.Collections.Generic.List<FareFlight> Flights { get; set; }

        [JsonProperty("Fares")]
        public System.Collections.Generic.List<FareFare> Fares { get; set; }
    }

    public class FareFare
    {
        [JsonProperty("SubClass")]
        public string SubClass { get; set; }

        [JsonProperty("SeatAvb")]
        public long SeatAvb { get; set; }

        [JsonProperty("selectedIDdep", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDdep { get; set; }

        [JsonProperty("NTA")]
        public long Nta { get; set; }

        [JsonProperty("selectedIDret", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDret { get; set; }
    }

    public class FareFlight
    {
        [JsonProperty("FlightNo")]
        public string FlightNo { get; set; }

        /// <summary>
        /// Transit is the only field in this file read through ParseStringConverter; the other long
        /// fields use default number handling.
        /// </summary>
        [JsonProperty("Transit")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Transit { get; set; }

        [JsonProperty("STD")]
        public string Std { get; set; }

        [JsonProperty("STA")]
        public string Sta { get; set; }

        [JsonProperty("ETD")]
        public string Etd { get; set; }

        [JsonProperty("ETA")]
        public string Eta { get; set; }

        [JsonProperty("Durasi")]
        public long Durasi { get; set; }
    }
}
