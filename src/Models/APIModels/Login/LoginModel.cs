/*
 * Describes the login response body so Newtonsoft.Json can bind it. The body holds a status object
 * and a Details object, which carries the issued token, the user, referral text, the upline,
 * per-product Config, a banner list and two download links. Binding goes by the string in each
 * JsonProperty attribute, not by the C# property name. Renaming a property is therefore harmless,
 * while editing the string changes which JSON key fills it. Missing keys leave references null and
 * numbers at zero.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TorvoNex.Models.APIModels.Login
{
    public class LoginModel
    {
        [JsonProperty("status")]
        public StatusClass Status { get; set; }

        [JsonProperty("details")]
        public Details Details { get; set; }
    }

    /// <summary>
    /// A member absent from the JSON stays null; Banners in particular is null rather than an empty
    /// list when the key is missing.
    /// </summary>
    public class Details
    {
        [JsonProperty("token")]
        public Token Token { get; set; }

        [JsonProperty("user")]
        public User User { get; set; }

        [JsonProperty("referral")]
        public string Referral { get; set; }

        [JsonProperty("upline")]
        public Upline Upline { get; set; }

        [JsonProperty("config")]
        public Config Config { get; set; }

        [JsonProperty("banners")]
        public List<Banner> Banners { get; set; }

        [JsonProperty("url_android")]
        public string UrlAndroid { get; set; }

        [JsonProperty("url_ios")]
        public string UrlIos { get; set; }
    }

    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Read as a whole number in whatever unit the server uses; nothing here turns it into an
        /// expiry time.
        /// </summary>
        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; set; }
    }

    public class Banner
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("file_name")]
        public string FileName { get; set; }

        [JsonProperty("url_banner")]
        public string UrlBanner { get; set; }

        [JsonProperty("status")]
        public long Status { get; set; }

        /// <summary>
        /// Parsed from a date string with its offset kept; a missing key leaves
        /// DateTimeOffset.MinValue.
        /// </summary>
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
    }

    /// <summary>
    /// Every entry passes through ConfigEntryConverter, which must cope with both the list targets
    /// and the string target used by Kai.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Newtonsoft matches each key by name, so the response may list these entries in any
        /// order.
        /// </summary>
        [JsonProperty("AIRLINES")]
        [JsonConverter(typeof(ConfigEntryConverter))]
        public List<ProductStatus> Airlines { get; set; }

        [JsonProperty("PPOB")]
        [JsonConverter(typeof(ConfigEntryConverter))]
        public List<ProductStatus> Ppob { get; set; }

        [JsonProperty("KAI")]
        [JsonConverter(typeof(ConfigEntryConverter))]
        public string Kai { get; set; }

        [JsonProperty("BUS")]
        [JsonConverter(typeof(ConfigEntryConverter))]
        public List<ProductStatus> Bus { get; set; }

        [JsonProperty("HOTEL")]
        [JsonConverter(typeof(ConfigEntryConverter))]
        public List<ProductStatus> Hotel { get; set; }

        [JsonProperty("LOCATIONS")]
        [JsonConverter(typeof(ConfigEntryConverter))]
        public List<ProductStatus> Locations { get; set; }
    }
}
