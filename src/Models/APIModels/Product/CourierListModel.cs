/*
 * Maps a courier rate reply in nested levels. The status block is followed by a list of couriers,
 * each courier has its services, and each service has a list of cost entries. A cost entry holds a
 * value, estimate text, note and fare id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class CourierListModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<CourierDetail> Details { get; set; }
    }

    public class CourierDetail
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("costs")]
        public List<CourierDetailCost> Costs { get; set; }

    }

    public class CourierDetailCost
    {
        [JsonProperty("service")]
        public string Service { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("cost")]
        public List<CourierCostCost> Cost { get; set; }
    }

    public class CourierCostCost
    {
        [JsonProperty("value")]
        public long Value { get; set; }

        [JsonProperty("etd")]
        public string Etd { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("fare_courier_id")]
        public long FareCourierId { get; set; }

        /// <summary>
        /// Name and ServiceName have no JsonProperty, so Json.NET binds them only to keys that
        /// match the property names themselves; otherwise they stay null until code sets them.
        /// </summary>
        public string Name { get; set; }
        public string ServiceName { get; set; }
    }
}
