/*
 * One tour file whose FilePath is turned into an image source for display.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TorvoNex.Models.Tours
{
	public class TourFile
    {
		[JsonProperty("id")]
		public long Id { get; set; }

		[JsonProperty("file_type")]
		public string FileType { get; set; }

		[JsonProperty("file_path")]
		public string FilePath { get; set; }

        /// <summary>
        /// Paths not starting with "http" (ordinal, case-sensitive, so "https" also matches) load
        /// as local files; the rest become a Uri, which throws on a malformed address.
        /// </summary>
        [JsonIgnore]
        public ImageSource Thumb
        {
            get
            {
                if ( ! this.FilePath.StartsWith("http", StringComparison.Ordinal))
                {
                    return ImageSource.FromFile(this.FilePath);
                } else
                {
                    return ImageSource.FromUri(new Uri(this.FilePath));
                }
            }
        }
    }
}
