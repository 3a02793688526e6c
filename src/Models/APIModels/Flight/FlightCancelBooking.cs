namespace TorvoNex.Models.APIModels.Flight
{
    using Newtonsoft.Json;

    /// <summary>
    /// Reply of /airlines/cancel_booking and /airlines/issued: only the status block is read
    /// (code 200 on success, message[0] otherwise), as with CancelDepositModel.
    /// </summary>
    public class FlightCancelBooking
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }
    }
}
