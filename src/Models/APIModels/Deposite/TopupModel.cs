/*
 * Maps the response returned after creating a top-up. The response holds a message-list status and
 * a details object with the new ticket and its bank. The ticket's fields mirror the history
 * ticket, except that it has no updater and no computed color.
 */
using System;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Deposite
{
    public class TopupModel
    {
        [JsonProperty("status")]
        public DepositeRespStatusMsg Status { get; set; }

        [JsonProperty("details")]
        public TopupDetails Details { get; set; }
    }

    public class TopupDetails
    {
        [JsonProperty("ticket")]
        public TopupTicket Ticket { get; set; }
    }

    public class TopupTicket
    {
        [JsonProperty("nominal_request")]
        public double NominalRequest { get; set; }

        [JsonProperty("unique_code")]
        public double UniqueCode { get; set; }

        [JsonProperty("nominal")]
        public double Nominal { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// The initializer value remains whenever the JSON has no "status" key. An explicit JSON
        /// value replaces it.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; } = "waiting transfer";

        [JsonProperty("bank")]
        public DepBank Bank { get; set; }
    }
}
