/*
 * Carries the fields for a new sub-agent under snake_case JSON keys: client id, login and contact
 * details, password, birth date, gender code, placement and commission. Placement and commission
 * are strings here, while the sub-agent list model reads commission as a number.
 */
using System;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.SubAgent
{
    public class NewSubAgent
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("birth_date")]
        public DateTimeOffset BirthDate { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("member_phone")]
        public string MemberPhone { get; set; }

        [JsonProperty("placement")]
        public string Placement { get; set; }

        [JsonProperty("commission")]
        public string Commission { get; set; }
    }
}
