/*
 * Maps the sub-agent list reply: a status block, then a details object wrapping the sub-agents.
 * Each sub-agent carries account, deposit, point and status fields, a configuration with placement
 * and commission, and its registered devices. Index properties turn the configuration's placement
 * and commission, and the gender code, into zero-based positions and back. On first write they
 * create the configuration if it is missing. The root placement and commission fields stay
 * separate from these.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TorvoNex.Models.APIModels.SubAgent
{
    public class SubAgentListModel
    {
        [JsonProperty("status")]
        public SubAgentRespStatus Status { get; set; }

        [JsonProperty("details")]
        public SubAgentRespDetails Details { get; set; }
    }

    public class SubAgentRespDetails
    {
        [JsonProperty("subagents")]
        public List<SubAgentObj> Subagents { get; set; }
    }


    public class SubAgentObj
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("client_id")]
        public string ClientID { get; set; }

        /// <summary>
        /// Top-level placement; PlacementIndex reads and writes SubagentConfigurations.Placement
        /// instead, so the two values can differ.
        /// </summary>
        [JsonProperty("placement")]
        public string RootPlacement { get; set; } // A/L/R

        [JsonProperty("commission")]
        public long RootCommision { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Two-letter initials for display; a null, empty or blank name gives an empty string.
        /// </summary>
        public string InitialName
        {
            get
            {
                if(string.IsNullOrWhiteSpace(Name))
                    return string.Empty;

                // Splits on spaces, skipping the empty parts that leading or repeated spaces give.
                var splName = Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // A one-word name gives its first two characters, or its only one.
                if(splName.Length == 1)
                    return splName[0].Substring(0, Math.Min(2, splName[0].Length)).ToUpper();

                // Two or more words give the first letter of each of the first two words, e.g.
                // "alpha beta gamma" gives "AB".
                return (splName[0].Substring(0, 1) + splName[1].Substring(0, 1)).ToUpper();
            }
        }


        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }


        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// DateTime here, unlike the DateTimeOffset used for the other dates in these models, so no
        /// offset from birth_date is kept as a separate value.
        /// </summary>
        [JsonProperty("birth_date")]
        public DateTime BirthDate { get; set; }

        [JsonProperty("actived")]
        public long Actived { get; set; }

        [JsonProperty("suspended")]
        public long Suspended { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }

        [JsonProperty("created_by")]
        public long CreatedBy { get; set; }

        [JsonProperty("member_phone")]
        public string MemberPhone { get; set; }

        [JsonProperty("login_status")]
        public long LoginStatus { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("type_user_id")]
        public long TypeUserId { get; set; }

        [JsonProperty("subagent_configuration")]
        public SubagentConfiguration SubagentConfigurations { get; set; }

        [JsonProperty("devices")]
        public List<SubAgentDevice> Devices { get; set; }

        #region NonDerived properties
        public int PlacementIndex
        {
            get
            {
                // Placement code to index: "A" gives 0, "L" gives 1 and "R" gives 2; a missing
                // configuration or any other code gives -1.
                if(SubagentConfigurations == null)
                    return -1;
                else if(SubagentConfigurations.Placement == "A")
                    return 0;
                else if(SubagentConfigurations.Placement == "L")
                    return 1;
                else if(SubagentConfigurations.Placement == "R")
                    return 2;
                else
                    return -1;
            }
            // Writes the code back: 0 gives "A", 1 gives "L", and every other value, -1 included,
            // gives "R". A missing configuration is created with only Placement set, so its
            // Commission starts at 0.
            set
            {
                if(SubagentConfigurations == null)
                {
                    SubagentConfigurations = new SubagentConfiguration()
                    {
                        Placement = value == 1 ? "L" : value == 0 ? "A" : "R"
                    };
                }
                else
                    SubagentConfigurations.Placement = value == 1 ? "L" : value == 0 ? "A" : "R";
            }
        }

        public int GenderIndex
        {
            // Gender code "L" gives 0 and "P" gives 1; null or any other code gives -1.
            get
            {
                if(Gender == "L") return 0;
                else if(Gender == "P") return 1;
                else return -1;
            }

            set
            {
                // 0 writes "L" and any other value writes "P", so setting -1 does not read back as
                // -1.
                Gender = value == 0 ? "L" : "P";
            }
        }



        public int CommissionIndex
        {
            get
            {
                // Commission counted in steps of five, e.g. 25 gives 5. The division is done on
                // long first, so 27 also gives 5. A missing configuration gives -1.
                if(SubagentConfigurations == null)
                    return -1;
                else return Convert.ToInt32(SubagentConfigurations.Commission / 5);
            }

            set
            {
                // Multiplies back by five, e.g. index 4 stores 20. A missing configuration is
                // created with only Commission set, so its Placement stays null.
                if(SubagentConfigurations == null)
                {
                    SubagentConfigurations = new SubagentConfiguration()
                    {
                        Commission = value * 5
                    };
                }
                else
                    SubagentConfigurations.Commission = value * 5;
            }
        }
        #endregion

        public class SubAgentDevice
        {
            [JsonProperty("device_type")]
            public string DeviceType { get; set; }

            [JsonProperty("device_id")]
            public string DeviceId { get; set; }

            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }
        }
    }

    /// <summary>
    /// Same shape as ProductRespStatus, defined again for the sub-agent replies.
    /// </summary>
    public class SubAgentRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
