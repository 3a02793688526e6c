/*
 * Holds train seat data: a seat parsed from JSON and the travelers and wagons passed to seat
 * selection. The seat is shown as wagon code, wagon number and seat joined by hyphens, e.g. "EKS",
 * "2" and "5A" give "EKS-2-5A".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TorvoNex.Models.Flight;
using TorvoNex.ViewModels.Train;

namespace TorvoNex.Models.APIModels.Train
{
    public class SeatOfTrain
    {
        [JsonProperty("wagon_code")]
        public string WagonCode { get; set; }
        [JsonProperty("wagon_number")]
        public string WagonNumber { get; set; }
        [JsonProperty("seat")]
        public string Seat { get; set; }
        public string FormatedSeat => $"{WagonCode}-{WagonNumber}-{Seat}";
    }

    public class SeatSelectorData
    {
        public List<FlightTraveler> Travelers { get; set; }
        public List<TrainWagon> ReturnData { get; set; }
        /// <summary>
        /// True for an empty list too; only null counts as absent.
        /// </summary>
        public bool IsReturnData => ReturnData != null;
    }
}
