using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Capitalises each word, e.g. "SOEKARNO HATTA INTERNATIONAL" gives "Soekarno Hatta
    /// International". Null passes through.
    /// </summary>
    public class TitleCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string text
                ? CultureInfo.InvariantCulture.TextInfo.ToTitleCase(text.ToLowerInvariant())
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
