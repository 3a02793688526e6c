/*
 * Maps an order list reply: the shared status block and a list of order headers. Each header holds
 * status, payment method and date, total, confirmation time, creation time and a tracking value.
 * These are the same header fields the single order detail reply carries, but with no line items.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class ProductReportModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<OrderDetail> Details { get; set; }
    }

    public class OrderDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("payment_method")]
        public string PaymentMethod { get; set; }

        [JsonProperty("payment_date")]
        public DateTimeOffset PaymentDate { get; set; }

        [JsonProperty("admin_note")]
        public object AdminNote { get; set; }

        [JsonProperty("total_payment")]
        public double TotalPayment { get; set; }

        [JsonProperty("time_confirmation")]
        public object TimeConfirmation { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("awb")]
        public object Awb { get; set; }
    }
}
