/*
 * Maps the tool-list response: a status block with message strings and a list of tools. The JSON
 * keys are mapped to English property names for each tool's name, price, photo, availability and
 * description.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.Academy
{
    public class CBOToolModel
    {
        [JsonProperty("status")]
        public CboStatus Status { get; set; }

        [JsonProperty("details")]
        public List<CBOTool> Details { get; set; }

    }

    public class CBOTool
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("nama")]
        public string Name { get; set; }

        /// <summary>
        /// The price is read as a whole number (long), so a fractional JSON value would not fit
        /// this property.
        /// </summary>
        [JsonProperty("harga")]
        public long Price { get; set; }

        [JsonProperty("photo_url")]
        public string Image { get; set; }

        [JsonProperty("tersedia")]
        public bool IsAvailable { get; set; }

        [JsonProperty("deskripsi")]
        public string Description { get; set; }
    }

    /// <summary>
    /// CboStatus has the same fields as CBOContentStatus and DepositeRespStatusMsg but is declared
    /// separately.
    /// </summary>
    public class CboStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
