/*
 * Maps the top-up history response, a list of ticket records. Each record holds the requested and
 * final amounts, a status string, timestamps and the bank the transfer goes to. A computed
 * BadgeColor turns the status into a display color and is not part of the JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TorvoNex.Models.APIModels.Deposite
{

    public class TopupHistoryModel
    {
        [JsonProperty("status")]
        public DepositeRespStatus Status { get; set; }

        [JsonProperty("details")]
        public TopupHistoryDetails Details { get; set; }
    }

    public class TopupHistoryDetails
    {
        [JsonProperty("ticket_histories")]
        public List<TicketHistory> TicketHistories { get; set; }
    }

    public class TicketHistory
    {

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sip_bank_id")]
        public long SipBankId { get; set; }

        /// <summary>
        /// Nominal, NominalRequest and UniqueCode are separate fields from the server. No
        /// relationship between them is computed here.
        /// </summary>
        [JsonProperty("nominal_request")]
        public double NominalRequest { get; set; }

        [JsonProperty("unique_code")]
        public double UniqueCode { get; set; }

        [JsonProperty("nominal")]
        public double Nominal { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// This is nullable because the server may send null here, for example when no one has
        /// updated the record.
        /// </summary>
        [JsonProperty("updated_by")]
        public long? UpdatedBy { get; set; }



        /// <summary>
        /// The status is compared case-sensitively against exact strings. "proccess" and
        /// "waiting-transfer" each get their own color, and "cancel" and "rejected" share one. Any
        /// other status, including ones not listed, gets the final color.
        /// </summary>
        public Color BadgeColor
        {
            get
            {
                if (Status.Equals("proccess"))
                {
                    return Color.FromHex("#777");
                }
                else if (Status.Equals("waiting-transfer"))
                {
                    return Color.FromHex("#f0ad4e");
                }
                else if (Status.Equals("cancel") || Status.Equals("rejected"))
                {
                    return Color.FromHex("#d9534f");
                }

                return Color.FromHex("#5cb85c");
            }
        }

        [JsonProperty("bank")]
        public DepBank Bank { get; set; }
    }

    /// <summary>
    /// DepBank describes the bank on a ticket. It has the same JSON fields as BankData in the bank
    /// list.
    /// </summary>
    public class DepBank
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }

        [JsonProperty("status")]
        public long Status { get; set; }
    }
}
