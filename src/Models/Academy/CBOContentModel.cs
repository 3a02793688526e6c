/*
 * Maps the content-list response: a status block and a list of content items. Each item is a
 * video, audio or photo entry with tags. A computed thumbnail address is built from the item's
 * video id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TorvoNex.Models.Academy
{
    public class CBOContentModel
    {
        [JsonProperty("status")]
        public CBOContentStatus Status { get; set; }

        [JsonProperty("details")]
        public List<CBOContent> Details { get; set; }

    }

    public class CBOContentStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }


    public class CBOContent
    {
        public enum ContentTypes
        {
            Video,
            Audio,
            Photo
        }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("judul")]
        public string Title { get; set; }


        [JsonProperty("youtube_video_id", NullValueHandling = NullValueHandling.Ignore)]
        public string VideoId { get; set; }

        [JsonProperty("durasi")]
        public string Duration { get; set; }

        [JsonProperty("tags")]
        public List<string> Tags { get; set; }


        /// <summary>
        /// The "tipe" value is read as an enum name, so it must match Video, Audio or Photo. An
        /// unrecognized name makes deserialization fail.
        /// </summary>
        [JsonProperty("tipe")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ContentTypes ContentType { get; set; }


        /// <summary>
        /// This maps "audio_url", but the property name is generic. It is omitted from the JSON
        /// when it is null.
        /// </summary>
        [JsonProperty("audio_url", NullValueHandling = NullValueHandling.Ignore)]
        public string DirectUrl { get; set; }


        /// <summary>
        /// The thumbnail address is assembled from VideoId on YouTube's image host on every read.
        /// It is built even when VideoId is null, which leaves an empty segment in the path.
        /// </summary>
        public string Thumbnail
        {
            get
            {
                return $"https://img.youtube.com/vi/{VideoId}/0.jpg";
            }
        }
    }
}
