/*
 * Describes the PPOB product list and the PPOB transaction reply, plus PStatus, the status block
 * that both use and PPOBInquiryModel shares. PPOBModel carries a flat list of PProduct.
 * PPOBTransactionModel nests PPDetails, which splits into the transaction record, with its
 * commission breakdown and service, and a receipt-style detail record. PProduct also holds screen
 * state that is not part of the reply: IsSelected, and Thumb, which turns it into a check icon for
 * Xamarin.Forms binding.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TorvoNex.Models.APIModels.PPOB
{
    public class PPOBModel
    {
        [JsonProperty("status")]
        public PStatus Status { get; set; }

        [JsonProperty("details")]
        public List<PProduct> Details { get; set; }
    }

    public class PPOBTransactionModel
    {
        [JsonProperty("status")]
        public PStatus Status { get; set; }
        [JsonProperty("details")]
        public PPDetails Details { get; set; }
    }

    public class PPDetails
    {
        [JsonProperty("transaction")]
        public PPTransaction Transaction { get; set; }
        [JsonProperty("detail_transaction")]
        public PPDetailTransaction DetailTransaction { get; set; }
    }

    public class PPDetailTransaction
    {
        [JsonProperty("customer_name")]
        public string CustomerName { get; set; }
        [JsonProperty("kwh")]
        public string Kwh { get; set; }
        [JsonProperty("golongan_daya")]
        public string GolonganDaya { get; set; }
        [JsonProperty("nominal")]
        public long Nominal { get; set; }
        [JsonProperty("rp_token")]
        public string RpToken { get; set; }
        [JsonProperty("admin")]
        public long Admin { get; set; }
        /// <summary>
        /// These receipt values are strings while Nominal and Admin are longs, so they reach the
        /// screen exactly as the server formats them.
        /// </summary>
        [JsonProperty("ppn")]
        public string Ppn { get; set; }
        [JsonProperty("ppj")]
        public string Ppj { get; set; }
        [JsonProperty("materai")]
        public string Materai { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        [JsonProperty("reff")]
        public string Reff { get; set; }
        [JsonProperty("ppob_transaction_id")]
        public long PpobTransactionId { get; set; }
        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
        [JsonProperty("id")]
        public long Id { get; set; }
    }

    public class PPTransaction
    {
        [JsonProperty("number")]
        public string Number { get; set; }
        /// <summary>
        /// Pr, Paxpaid and Markup are whole numbers here, but PulsaTransaction reads the same keys
        /// as doubles, so the two transaction types are not interchangeable.
        /// </summary>
        [JsonProperty("pr")]
        public long Pr { get; set; }
        [JsonProperty("paxpaid")]
        public long Paxpaid { get; set; }
        [JsonProperty("markup")]
        public long Markup { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("device")]
        public string Device { get; set; }
        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("nta")]
        public long Nta { get; set; }
        [JsonProperty("nra")]
        public string Nra { get; set; }
        [JsonProperty("product_name")]
        public string ProductName { get; set; }
        [JsonProperty("commission")]
        public PPCommission Commission { get; set; }
        [JsonProperty("sip_service")]
        public PPSipService SipService { get; set; }
    }

    public class PPCommission
    {
        [JsonProperty("nra")]
        public long Nra { get; set; }
        [JsonProperty("pusat")]
        public long Pusat { get; set; }
        [JsonProperty("nrc")]
        public long Nrc { get; set; }
        /// <summary>
        /// Np is the only fractional value in the commission breakdown.
        /// </summary>
        [JsonProperty("np")]
        public double Np { get; set; }
        [JsonProperty("fsb")]
        public long Fsb { get; set; }
        [JsonProperty("member")]
        public long Member { get; set; }
        [JsonProperty("upline")]
        public long Upline { get; set; }
        [JsonProperty("share")]
        public long Share { get; set; }
    }

    public class PPSipService
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class PProduct
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("status")]
        public long Status { get; set; }

        /// <summary>
        /// Has no JsonProperty, yet Newtonsoft's default opt-out binding still matches it by name;
        /// a reply without an IsSelected key leaves it false.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Recomputed on every read and backed by no field. The class raises no change
        /// notification, so setting IsSelected does not by itself refresh a view bound to Thumb.
        /// </summary>
        public ImageSource Thumb
        {
            get
            {
                // False picks icon_check_null.png and true picks icon_check_fill.png; each read
                // builds a new ImageSource from the named file.
                if (!IsSelected)
                {
                    return ImageSource.FromFile("icon_check_null.png");
                }
                else
                {
                    return ImageSource.FromFile("icon_check_fill.png");
                }
            }
        }
    }

    public class PStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// Expects a JSON array of strings; a single bare string at this key is not wrapped into a
        /// list and fails deserialization.
        /// </summary>
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
