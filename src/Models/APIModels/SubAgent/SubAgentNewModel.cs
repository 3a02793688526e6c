/*
 * Maps the reply to creating a sub-agent. It holds the sub-agent status block, a data object with
 * the same fields NewSubAgent sends, and a referral record that nests a full sub-agent object. The
 * sub-agent configuration used by the list model is also defined here.
 */
using System;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.SubAgent
{
    public class SubAgentNewModel
    {
        [JsonProperty("status")]
        public SubAgentRespStatus Status { get; set; }

        [JsonProperty("details")]
        public SubAgentNewDetails Details { get; set; }
    }

    public class SubAgentNewDetails
    {
        [JsonProperty("data")]
        public SubAgentData Data { get; set; }

        [JsonProperty("referral")]
        public SubAgentReferral Referral { get; set; }
    }

    public class SubAgentData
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

    public class SubAgentReferral
    {
        [JsonProperty("referral")]
        public string ReferralReferral { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Typed as SubAgentObj, so its computed index and initials properties work for the
        /// referred user too.
        /// </summary>
        [JsonProperty("user")]
        public SubAgentObj User { get; set; }
    }







    public class SubagentConfiguration
    {
        [JsonProperty("commission")]
        public long Commission { get; set; }

        /// <summary>
        /// The remaining share of 100, e.g. a commission of 30 leaves 70. Nothing limits
        /// Commission, so a value above 100 gives a negative result.
        /// </summary>
        public long MasterCommission => 100 - Commission;

        [JsonProperty("placement")]
        public string Placement { get; set; } // A/L/R
    }
}
