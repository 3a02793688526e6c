/*
 * Defines two response status shapes with the same code and confirm fields. They differ in the
 * message: one accepts any JSON value, and the other requires a list of strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Deposite
{
    public class DepositeRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// Because this is typed as object, Json.NET accepts a string, an array or an object here.
        /// Callers must inspect the runtime type before using it.
        /// </summary>
        [JsonProperty("message")]
        public object Message { get; set; }
    }


    public class DepositeRespStatusMsg
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// BankListModel and TopupModel use this variant. A message that is not an array would fail
        /// to deserialize into this list.
        /// </summary>
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
