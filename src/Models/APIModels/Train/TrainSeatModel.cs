using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Train
{
    public class TrainSeatModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        [JsonProperty("details")]
        public TrainSeatDetails Details { get; set; }
    }

    public class TrainSeatDetails
    {
        [JsonProperty("queries")]
        public TrainSeatQueries Queries { get; set; }

        /// <summary>
        /// The departure and return seat maps. TrainSeats is a plain class, so Json.NET reads it
        /// without a converter.
        /// </summary>
        [JsonProperty("seat")]
        public TrainSeats Seat { get; set; }
    }
}
