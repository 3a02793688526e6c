namespace TorvoNex.Models.APIModels.Flight
{
    using Newtonsoft.Json;
    using TorvoNex.Services;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Xamarin.Forms;

    /// <summary>
    /// Reply of /airlines/get_schedule (domestic, one call per airline) and
    /// /airlines/get_schedule_class: the domestic twin of ScheduleIntlModel. Callers parse it with
    /// plain JsonConvert or through Refit's default Newtonsoft settings, so no special settings
    /// are needed here.
    /// </summary>
    public class ScheduleDomesticModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public DetailsDom Details { get; set; }
    }

    /// <summary>
    /// The same status block as the international reply: code, confirm and the message list.
    /// </summary>
    public class StatusDom : StatusIntl
    {
    }

    public class DetailsDom
    {
        /// <summary>
        /// The airline code the search ran for; FlightSearchResultViewModel copies it to
        /// FlightTicket.AirlineCodeReal, which the fare request sends as acDep.
        /// </summary>
        [JsonProperty("ac")]
        public string Ac { get; set; }

        [JsonProperty("schedule")]
        public ScheduleDom Schedule { get; set; }
    }

    public class ScheduleDom
    {
        [JsonProperty("departure")]
        public List<FlightObjDom> Departure { get; set; }

        /// <summary>
        /// Null or missing on a one-way search.
        /// </summary>
        [JsonProperty("return")]
        public List<FlightObjDom> Return { get; set; }
    }

    /// <summary>
    /// One bookable journey: its legs and, per leg, the list of fare classes. Fares can be shorter
    /// than Flights (one list for a whole connection); the FlightTicket constructor pads it.
    /// </summary>
    public class FlightObjDom
    {
        [JsonProperty("Flights")]
        public List<FlightDom> Flights { get; set; }

        [JsonProperty("Fares")]
        public List<List<FareDom>> Fares { get; set; }
    }

    /// <summary>
    /// One domestic leg. Transit and Durasi arrive as text ("0", "65") and are read as numbers.
    /// </summary>
    public class FlightDom
    {
        [JsonProperty("FlightNo")]
        public string FlightNo { get; set; }

        private string _airlineCode;

        /// <summary>
        /// The operating airline's code. When the reply gives none, the first two characters of
        /// FlightNo are used, e.g. "IN250" gives "IN".
        /// </summary>
        [JsonProperty("AirlineCode")]
        public string AirlineCode
        {
            get => _airlineCode ?? (FlightNo != null && FlightNo.Length >= 2 ? FlightNo.Substring(0, 2) : FlightNo);
            set => _airlineCode = value;
        }

        /// <summary>
        /// Falls back to the raw code when the looked-up name is null, as FlightIntl.AirlineName.
        /// </summary>
        [JsonProperty("AirlineName")]
        public string AirlineName =>
            Constants.AirlineNames.FirstOrDefault(x => x.Code.Equals(AirlineCode)).Name ?? AirlineCode;

        /// <summary>
        /// The number of stops on this leg; 0 is a direct flight.
        /// </summary>
        [JsonProperty("Transit")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Transit { get; set; }

        /// <summary>
        /// Airport codes of departure and arrival.
        /// </summary>
        [JsonProperty("STD")]
        public string Std { get; set; }

        [JsonProperty("STA")]
        public string Sta { get; set; }

        /// <summary>
        /// Local departure and arrival times, e.g. "2018-09-09 07:00".
        /// </summary>
        [JsonProperty("ETD")]
        public DateTime Etd { get; set; }

        [JsonProperty("ETA")]
        public DateTime Eta { get; set; }

        /// <summary>
        /// Flight time of this leg in minutes.
        /// </summary>
        [JsonProperty("Durasi")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Durasi { get; set; }

        /// <summary>
        /// This leg's fare classes; the FlightTicket constructor fills it from FlightObjDom.Fares.
        /// </summary>
        [JsonProperty("Fares")]
        public List<FareDom> Fares { get; set; }

        [JsonProperty("AirlineLogo")]
        public string AirlineLogo { get; set; }

        /// <summary>
        /// RealPrice of the fare class chosen on this leg.
        /// </summary>
        [JsonProperty("SelectedPrice")]
        public long SelectedPrice { get; set; }

        /// <summary>
        /// The horizontal scroll offset of this leg's fare row on ClassSelectorPage.
        /// </summary>
        public double ScrollX { get; set; }

        /// <summary>
        /// These have no JsonProperty and are set by the leg details page, as on FlightIntl:
        /// the airports of Std/Sta, whether this is the last leg, and the wait before the next leg
        /// (label and frame colour).
        /// </summary>
        public bool IsLast { get; set; }
        public Constants.IndoAirport StdAir { get; set; }
        public Constants.IndoAirport StaAir { get; set; }
        public string DurasiTransitLabel { get; set; }

        [JsonIgnore]
        public Color DurasiTransitColor { get; set; }
    }

    /// <summary>
    /// One fare class of a leg. The server sends SubClass, SeatAvb, TotalFare, NTA,
    /// EstimationPrice and one of selectedIDdep/selectedIDret; Ac, FlightNo, ClassLabel and the
    /// flags are filled in by the app.
    /// </summary>
    public class FareDom
    {
        [JsonProperty("SubClass")]
        public string SubClass { get; set; }

        /// <summary>
        /// Cabin name of SubClass ("Economy", "Business"), from Constants.AcToName.
        /// </summary>
        [JsonProperty("ClassLabel")]
        public string ClassLabel { get; set; }

        [JsonProperty("Ac")]
        public string Ac { get; set; }

        [JsonProperty("SeatAvb")]
        public long SeatAvb { get; set; }

        /// <summary>
        /// May arrive as text; FlightSearchResultViewModel turns an empty one into "0" before
        /// parsing.
        /// </summary>
        [JsonProperty("TotalFare")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long TotalFare { get; set; }

        /// <summary>
        /// Null ids are left out, so that turning every "selectedIDdep" key of a serialized reply
        /// into "selectedIDret" (ClassSelectorPageViewModel) does not produce a second,
        /// null "selectedIDret" that would win.
        /// </summary>
        [JsonProperty("selectedIDdep", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDdep { get; set; }

        [JsonProperty("selectedIDret", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDRet { get; set; }

        [JsonProperty("EstimationPrice")]
        public long EstimationPrice { get; set; }

        /// <summary>
        /// The estimate when it is positive and below TotalFare, else TotalFare (the rule of
        /// FareDetails.RealPrice). E.g. 480500 with an estimate of 472212 gives 472212.
        /// </summary>
        [JsonProperty("RealPrice")]
        public long RealPrice => EstimationPrice > 0 && EstimationPrice < TotalFare ? EstimationPrice : TotalFare;

        /// <summary>
        /// TotalFare struck through, e.g. "Rp480.500", when RealPrice is the estimate; else "".
        /// </summary>
        [JsonProperty("PriceCoret")]
        public string PriceCoret => RealPrice == TotalFare ? "" : TotalFare.ToString("C0", CultureInfo.GetCultureInfo("id-ID"));

        /// <summary>
        /// False for a class without a price of its own (RealPrice 0), whose price label the class
        /// card hides.
        /// </summary>
        [JsonIgnore]
        public bool IsNotHiddenFare => RealPrice > 0;

        [JsonProperty("IsSelected")]
        public bool IsSelected { get; set; }

        /// <summary>
        /// True for the zero-priced placeholder classes the FlightTicket constructor adds; their
        /// cards are hidden.
        /// </summary>
        [JsonProperty("IsEmpty")]
        public bool IsEmpty { get; set; }

        [JsonProperty("FlightNo")]
        public string FlightNo { get; set; }
    }
}
