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
        /// Seat is an interface, so reading it needs a converter or type handling that picks a
        /// concrete ISeat.
        /// </summary>
        [JsonProperty("seat")]
        public ISeat Seat { get; set; }
    }
}
