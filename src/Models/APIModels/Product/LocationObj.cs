/*
 * Holds locations in two shapes. One is a JSON-mapped selector entry whose province and city ids
 * arrive as strings. The other is a plain object with names and ids for province, city and
 * sub-district that no attribute maps.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class LocationSelectorModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("province_id")]
        public string ProvinceId { get; set; }

        [JsonProperty("city_id")]
        public string CityId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class LocationObj
    {
        public string Province { get; set; }
        public string City { get; set; }
        public string SubDistric { get; set; }
        public string Id { get; set; }
        public string Privince_Id { get; set; }
        public string City_Id { get; set; }
        public string Subdis_Id { get; set; }
    }
}
