/*
 * Defines the login request and the status block used by login-related responses. Newtonsoft.Json
 * writes UserLogin with snake_case keys. grant_type goes out as the enum member's name, version
 * comes from Constants, and device_type is derived from the running platform.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using TorvoNex.Services;
using System;
using Xamarin.Essentials;

namespace TorvoNex.Models.APIModels.Login
{
    public class StatusClass
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public string[] Message { get; set; }
    }
    public class UserLogin
    {
        /// <summary>
        /// StringEnumConverter writes the GrantTypes member name instead of its number, so renaming
        /// an enum member changes the value sent.
        /// </summary>
        [JsonProperty("grant_type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public GrantTypes GrantType { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_secret")]
        public string ClientSecret { get; set; }

        /// <summary>
        /// No NullValueHandling is set in this class, so properties left null are still written as
        /// JSON null.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("lat")]
        public string Latitude { get; set; }

        [JsonProperty("lng")]
        public string Longitude { get; set; }

        /// <summary>
        /// Read-only, so it is always taken from Constants at serialization time.
        /// </summary>
        [JsonProperty("version")]
        public string Version => Constants.AppVersion;

        [JsonProperty("device_id")]
        public string DeviceId { get; set; } = "asdfg1234567890";

        /// <summary>
        /// Evaluated when the object is constructed: the platform's text is lowercased, so Android
        /// becomes android and iOS becomes ios.
        /// </summary>
        [JsonProperty("device_type")]
        public string DeviceType { get; set; } = ("" + DeviceInfo.Platform).ToLower();
    }
}
