/*
 * Builds a YouTube thumbnail image address by placing a video id string into the thumbnail path.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    public class Yt2ThumbnailConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null id formats as an empty segment; a non-string value fails the cast.
            return $"https://img.youtube.com/vi/{(string) value}/0.jpg";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the input unchanged rather than extracting the id.
            return (string) value;
        }
    }
}
