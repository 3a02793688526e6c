using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Hotel
{
    /// <summary>
    /// Voucher of an issued booking. The voucher code itself is under the key "voucher", read into
    /// VoucherVoucher, the name the detail page binds.
    /// </summary>
    public class HotelVoucher
    {
        [JsonProperty("transaction_number")]
        public string TransactionNumber { get; set; }

        [JsonProperty("res")]
        public string Res { get; set; }

        [JsonProperty("voucher")]
        public string VoucherVoucher { get; set; }
    }
}
