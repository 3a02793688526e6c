/*
 * Maps the detail reply for one order. The header holds payment, total and timestamps, and a
 * second "details" key holds the order's line items. Each line item holds quantity, price text,
 * courier ids and cost, tracking and claim fields, and a nested product detail object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.Product
{
    public class ProductReportDetailModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public OrderProductDetails Details { get; set; }
    }

    public class OrderProductDetails
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("payment_method")]
        public string PaymentMethod { get; set; }

        /// <summary>
        /// Non-nullable, so Json.NET fails the whole parse if payment_date arrives as null, while
        /// an absent key leaves the default value.
        /// </summary>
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

        /// <summary>
        /// The nested JSON key is also "details"; the name OrderDetails tells it apart from the
        /// outer Details.
        /// </summary>
        [JsonProperty("details")]
        public List<ProductDetailOrderDetail> OrderDetails { get; set; }
    }

    public class ProductDetailOrderDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("quantity")]
        public long Quantity { get; set; }

        /// <summary>
        /// Price and TotalPrice are strings while CourierCost is a number, so arithmetic on them
        /// needs parsing first.
        /// </summary>
        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("courier_id")]
        public string CourierId { get; set; }

        [JsonProperty("courier_service_id")]
        public string CourierServiceId { get; set; }

        [JsonProperty("courier_cost")]
        public long CourierCost { get; set; }

        /// <summary>
        /// Joins the two courier ids with a space and upper-cases the result, e.g. "abc" and "xy"
        /// give "ABC XY". A null id becomes an empty part.
        /// </summary>
        public string CourierLabel => $"{CourierId} {CourierServiceId}".ToUpper();

        [JsonProperty("awb")]
        public object Awb { get; set; }

        [JsonProperty("last_status")]
        public string LastStatus { get; set; }

        [JsonProperty("total_price")]
        public string TotalPrice { get; set; }

        [JsonProperty("note_buyer")]
        public string NoteBuyer { get; set; }

        [JsonProperty("claim_receive_merchant")]
        public long ClaimReceiveMerchant { get; set; }

        [JsonProperty("claim_receive_buyyer")]
        public long ClaimReceiveBuyyer { get; set; }

        [JsonProperty("time_confirmation")]
        public object TimeConfirmation { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("product_detail")]
        public OrderDetailProductDetail ProductDetail { get; set; }
    }
}
