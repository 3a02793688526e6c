/*
 * Maps the bank-list response: a status block with a list of messages, plus a details object that
 * holds the banks. Each bank carries its id, name, account number, owner name and a numeric
 * status.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace TorvoNex.Models.APIModels.Deposite
{
    public class BankListModel
    {
        [JsonProperty("status")]
        public DepositeRespStatusMsg Status { get; set; }

        [JsonProperty("details")]
        public DepositeBankDetails Details { get; set; }
    }

    public class DepositeBankDetails
    {
        [JsonProperty("banks")]
        public List<BankData> Banks { get; set; }
    }

    /// <summary>
    /// BankData has the same JSON fields as DepBank in the top-up models but is a separate type.
    /// </summary>
    public class BankData
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }

        /// <summary>
        /// The status here is a number, unlike the string status on top-up tickets.
        /// </summary>
        [JsonProperty("status")]
        public long Status { get; set; }
    }
}
