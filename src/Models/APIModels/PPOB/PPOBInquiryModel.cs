/*
 * Describes the PPOB inquiry exchange: PPOBInquiryQuery is the body sent, and PPOBInquiryModel is
 * the reply, which pairs the shared PStatus with InquiryDetails. InquiryDetails repeats several
 * keys of its nested PPOBInqueryObj but types them differently: nominal, admin and price are
 * strings inside the nested object and longs at the outer level. Newtonsoft turns a numeric JSON
 * string such as "50000" into a long. Text that is not a whole number at those outer keys stops
 * deserialization with an exception.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.PPOB
{
    public class PPOBInquiryModel
    {
        [JsonProperty("status")]
        public PStatus Status { get; set; }

        [JsonProperty("details")]
        public InquiryDetails Details { get; set; }
    }

    public class PPOBInqueryObj
    {
        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }

        [JsonProperty("error_msg")]
        public string ErrorMsg { get; set; }

        [JsonProperty("noid")]
        public string Noid { get; set; }

        [JsonProperty("nama")]
        public string Nama { get; set; }

        [JsonProperty("bill_qty")]
        public string BillQty { get; set; }

        [JsonProperty("periode")]
        public string Periode { get; set; }

        [JsonProperty("nominal")]
        public string Nominal { get; set; }

        [JsonProperty("admin")]
        public string Admin { get; set; }

        [JsonProperty("nra")]
        public string Nra { get; set; }

        [JsonProperty("reff")]
        public string Reff { get; set; }

        [JsonProperty("price")]
        public string Price { get; set; }

        /// <summary>
        /// Commission is numeric here while the neighbouring amounts stay strings, so values like
        /// Price keep whatever formatting the server sent.
        /// </summary>
        [JsonProperty("commission")]
        public long Commission { get; set; }

        [JsonProperty("selectedID")]
        public long SelectedId { get; set; }
    } 

    public class InquiryDetails
    {
        /// <summary>
        /// The key is spelled inquery to match the JSON; changing the spelling here would leave
        /// Inquery null.
        /// </summary>
        [JsonProperty("inquery")]
        public PPOBInqueryObj Inquery { get; set; }

        [JsonProperty("noid")]
        public string Noid { get; set; }

        [JsonProperty("nama")]
        public string Nama { get; set; }

        [JsonProperty("tarif")]
        public string Tarif { get; set; }

        [JsonProperty("bill_qty")]
        public string BillQty { get; set; }

        [JsonProperty("periode")]
        public string Periode { get; set; }

        [JsonProperty("nominal")]
        public long Nominal { get; set; }

        [JsonProperty("admin")]
        public long Admin { get; set; }

        [JsonProperty("nra")]
        public string Nra { get; set; }

        [JsonProperty("product")]
        public string Product { get; set; }

        [JsonProperty("price")]
        public long Price { get; set; }

        [JsonProperty("commission")]
        public long Commission { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        /// <summary>
        /// Np is the only fractional value in the reply; every other amount at this level is a
        /// whole long.
        /// </summary>
        [JsonProperty("np")]
        public double Np { get; set; }

        [JsonProperty("total_amount")]
        public long TotalAmount { get; set; }

        [JsonProperty("inquiry_id")]
        public string InquiryId { get; set; }

        /// <summary>
        /// Kept as a string, so the balance is shown exactly as sent and needs parsing before any
        /// arithmetic.
        /// </summary>
        [JsonProperty("deposit_balance")]
        public string DepositBalance { get; set; }
    }

    /// <summary>
    /// Request body; with Newtonsoft's default settings an unset field is written as null under its
    /// key rather than left out.
    /// </summary>
    public class PPOBInquiryQuery
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("service_id")]
        public string ServiceId { get; set; }

        [JsonProperty("product_id")]
        public string ProductId { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }
    }
}
