/*
 * Json.NET reads the special offer and news responses into these classes, which share
 * BannerRespStatus for the status. NewsContent derives a short plain-text line from its HTML
 * content through Desc. SpecialOfferz has the same three offer fields without JSON names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xamarin.Forms;


namespace TorvoNex.Models.Dashboard
{
    public class SpecialOfferModel
    {
        [JsonProperty("status")]
        public BannerRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<SpecialOffer> Details { get; set; }
    }

    public class SpecialOffer
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("photo")]
        public string ImageUri { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// When the JSON link is null it is skipped, so Link keeps its current value; when
        /// serializing, a null Link is left out.
        /// </summary>
        [JsonProperty("link", NullValueHandling = NullValueHandling.Ignore)]
        public string Link { get; set; }
    }

    public class BannerRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// The message is a JSON array of strings, not a single string.
        /// </summary>
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
    public class NewsDataModel
    {
        [JsonProperty("status")]
        public BannerRespStatus Status { get; set; }

        [JsonProperty("details")]
        public NewsDetails Details { get; set; }
    }

    public class NewsDetails
    {
        [JsonProperty("news")]
        public List<NewsContent> News { get; set; }
        
    }

    public class NewsContent
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        public string Desc
        {
            get
            {
                // Content must not be null. Tags are stripped with a non-greedy match, and &nbsp;
                // becomes a space.
                var plain = Regex.Replace(Content, "<.*?>", String.Empty).Replace("&nbsp;", " ");
                // Keeps lines longer than 15 characters after trimming that do not start with
                // either greeting, compared in lower case. For example, for "<p>Hi</p>\n<p>Tiket
                // kereta diskon besar</p>", "Hi" is too short, so the second line is returned.
                var lines = Regex.Split(plain, "\n")
                    .Where(x => x.Trim().Length > 15
                                && !x.Trim().ToLower().StartsWith("dear member", StringComparison.Ordinal)
                                && !x.Trim().ToLower().StartsWith("salam anu", StringComparison.Ordinal))
                    .ToList();
                // If no line passes, the whole stripped text is returned on one line, with its
                // newlines turned into spaces.
                return lines.Count > 0 ? lines[0] : plain.Replace("\n", " ");
            }
        }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// Declared as object, so Json.NET stores whatever the JSON holds here; the same applies to
        /// Url and Picture.
        /// </summary>
        [JsonProperty("deleted_at")]
        public object DeletedAt { get; set; }

        [JsonProperty("url")]
        public object Url { get; set; }

        [JsonProperty("picture")]
        public object Picture { get; set; }
    }

    public class SpecialOfferz
    {
        public string ImageUri { set; get; }
        public string Description { set; get; }
        public string Link { set; get; }
    }
}
