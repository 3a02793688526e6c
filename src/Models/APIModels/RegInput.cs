/*
 * Serializes the sign-up form to JSON under snake_case keys; the constructor copies its eight
 * arguments, in order, into the properties.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels
{
    /// <summary>
    /// Body of the free sign-up (RegisterFreeUser); the location ids are those LocationSelectorPage
    /// returns.
    /// </summary>
    public class RegInput
    {
        /// <summary>
        /// Every field is a string, including the three location ids, so they are sent as JSON
        /// strings. No argument is checked, and Newtonsoft's default settings write a null argument
        /// as JSON null.
        /// </summary>
        public RegInput(string name, string gender, string phone, string email, string address, string provinceId, string cityId, string subdistrictId)
        {
            Name = name;
            Gender = gender;
            Phone = phone;
            Email = email;
            Address = address;
            ProvinceId = provinceId;
            CityId = cityId;
            SubdistrictId = subdistrictId;
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// "L" or "P".
        /// </summary>
        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("province_id")]
        public string ProvinceId { get; set; }

        [JsonProperty("city_id")]
        public string CityId { get; set; }

        [JsonProperty("subdistrict_id")]
        public string SubdistrictId { get; set; }
    }
}
