using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Hotel
{
    /// <summary>
    /// Voucher of an issued booking. The voucher code itself is under the key "voucher", read into
    /// VoucherVoucher, the name the detail page binds.
    /// </summary>
    public class HotelVoucher
    {
        [JsonProperty("voucher")]
        public string VoucherVoucher { get; set; }
    }
}
