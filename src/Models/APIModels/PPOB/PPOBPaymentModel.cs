/*
 * Serializes the bill payment request to JSON with the snake_case keys set by JsonProperty; the
 * constructor copies its nine arguments into the matching properties.
 */
using Newtonsoft.Json;

namespace TorvoNex.Models.APIModels.PPOB
{
    /// <summary>
    /// Request body of a bill payment: the inquiry's figures as the user reviewed them, its id and
    /// the user's password.
    /// </summary>
    public class PPOBPaymentModel
    {
        /// <summary>
        /// Admin and Price are strings while ServiceId, ProductId, Commission and SelectedId are
        /// longs, so the JSON carries the first two as strings and the rest as numbers.
        /// </summary>
        public PPOBPaymentModel(long serviceId, long productId, string number, string clientId, string admin, long commission, string price, long selectedId, string password)
        {
            ServiceId = serviceId;
            ProductId = productId;
            Number = number;
            ClientId = clientId;
            Admin = admin;
            Commission = commission;
            Price = price;
            SelectedId = selectedId;
            Password = password;
        }

        [JsonProperty("service_id")]
        public long ServiceId { get; set; }

        [JsonProperty("product_id")]
        public long ProductId { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("admin")]
        public string Admin { get; set; }

        [JsonProperty("commission")]
        public long Commission { get; set; }

        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("selected_id")]
        public long SelectedId { get; set; }

        /// <summary>
        /// The password is serialized into the body as given, alongside the other fields.
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
