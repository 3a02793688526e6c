/*
 * Json.NET reads a train schedule response into these classes: a status plus details, where
 * details holds the query values and a departure and a return list of trains, each train carrying
 * its list of fares. TrainFare also has plain train fields and read-only display properties
 * computed from SeatAvb and the two times, so a view can bind to a fare alone once those train
 * fields are filled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TorvoNex.Models.APIModels.Train
{
    public class TrainScheduleModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        [JsonProperty("details")]
        public TrainScheduleDetails Details { get; set; }
    }

    public class TrainScheduleDetails
    {
        [JsonProperty("queries")]
        public TrainScheduleQueries Queries { get; set; }

        [JsonProperty("schedule")]
        public TrainSchedules Schedules { get; set; }
    }

    public class TrainScheduleQueries
    {
        [JsonProperty("trip")]
        public string Trip { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("tgl_dep")]
        public DateTimeOffset TglDep { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("tgl_ret")]
        public DateTimeOffset TglRet { get; set; }
    }

    public class TrainSchedules
    {
        [JsonProperty("departure")]
        public List<TrainDeparture> Departure { get; set; }

        [JsonProperty("return")]
        public List<TrainDeparture> Return { get; set; }
    }

    public class TrainDeparture
    {
        [JsonProperty("TrainNo")]
        public string TrainNo { get; set; }

        [JsonProperty("TrainName")]
        public string TrainName { get; set; }

        /// <summary>
        /// The JSON key "STD" fills Origin and "STA" fills Destination, so the property names
        /// differ from the keys they read.
        /// </summary>
        [JsonProperty("STD")]
        public string Origin { get; set; }

        [JsonProperty("STA")]
        public string Destination { get; set; }

        [JsonProperty("ETD")]
        public DateTime Etd { get; set; }

        [JsonProperty("ETA")]
        public DateTime Eta { get; set; }

        [JsonProperty("Fares")]
        public List<TrainFare> Fares { get; set; }
        
    }

    public class TrainFare
    {
        [JsonProperty("SubClass")]
        public string SubClass { get; set; }

        [JsonProperty("Class")]
        public string Class { get; set; }

        [JsonProperty("SeatAvb")]
        public long SeatAvb { get; set; }

        [JsonProperty("TotalFare")]
        public double TotalFare { get; set; }

        [JsonProperty("priceAdt")]
        public double PriceAdt { get; set; }

        [JsonProperty("priceChd")]
        public double PriceChd { get; set; }

        [JsonProperty("priceInf")]
        public double PriceInf { get; set; }

        [JsonProperty("admin")]
        public double Admin { get; set; }

        [JsonProperty("commission")]
        public long Commission { get; set; }

        [JsonProperty("selectedIDdep")]
        public string FareIddep { get; set; }

        [JsonProperty("selectedIDret")]
        public string FareIdret { get; set; }

        /// <summary>
        /// Uses the departure id unless it is null or empty, and then falls back to the return id,
        /// which may itself be null.
        /// </summary>
        public string FareId => string.IsNullOrEmpty(FareIddep) ? FareIdret : FareIddep;


        /// <summary>
        /// These train fields have no JsonProperty, so Json.NET fills them only if the fare JSON
        /// has keys matching their names; otherwise they stay at their defaults until code sets
        /// them.
        /// </summary>
        public string TrainNo { get; set; }
        /// <summary>
        /// True only for 1 to 10 seats: 0 seats gives false, and so does 11.
        /// </summary>
        public bool HampirHabis => SeatAvb > 0 && SeatAvb <= 10;
        /// <summary>
        /// 0 seats gives "HABIS", more than 50 gives "TERSEDIA", and 1 to 50 gives "Sisa " plus the
        /// count, e.g. 7 gives "Sisa 7".
        /// </summary>
        public string AvailabilityLabel => SeatAvb != 0 ? SeatAvb > 50 ? "TERSEDIA" : "Sisa " + SeatAvb : "HABIS";
        /// <summary>
        /// Green only above 50 seats; both the 1 to 50 case and the zero case give dark red.
        /// </summary>
        public Color AvailabilityLabelColor => SeatAvb != 0 ? SeatAvb > 50 ? Color.Green : Color.DarkRed : Color.DarkRed;
        public string TrainName { get; set; }
        public string Origin { get; set; }
        public string Destination { get; set; }
        public DateTime Etd { get; set; }
        public DateTime Eta { get; set; }
        /// <summary>
        /// 1 when SeatAvb is non-zero and 0.5 when it is zero.
        /// </summary>
        public double AvbVisibility => SeatAvb != 0 ? 1 : 0.5;
        public string OriginCity => Origin;
        public string DestinationCity => Destination;
        public string Duration
        {
            get
            {
                // Whole hours are truncated and only the minutes part is appended, e.g. Etd 08:00
                // and Eta 11:45 give "3j45m"; this relies on Etd and Eta having been set.
                var ts = Eta - Etd;
                return $@"{(int)ts.TotalHours}j{ts.Minutes}m";
            }
        }
    }
}
